/*
 * Holds fade-in and fade-out durations and derives the percentage to change on each timer tick of
 * Interval.
 */
using System.Drawing.Drawing2D;
using System.Timers;

namespace Dranefen.GUI
{
	public struct FadeTime
	{
		public int Interval;
		public int In;
		public int Out;

		public FadeTime(int fadeIn, int fadeOut)
		{
			In = fadeIn;
			Out = fadeOut;
			Interval = 0;
		}

		public float InStep
		{
			get
			{
				// Zero interval yields no step instead of dividing by zero.
				if (Interval == 0) return 0.0f;
				// Example: In 1000, Interval 50 gives 100/20 = 5 percent per tick.
				return (100.0f / ((float)In / Interval));
			}
		}

		public float OutStep
		{
			get
			{
				if (Interval == 0) return 0.0f;
				return (100.0f / ((float)Out / Interval));
			}
		}
	}
}
