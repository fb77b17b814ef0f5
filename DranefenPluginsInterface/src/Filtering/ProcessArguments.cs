/*
 * Carries the rectangles a filter run should cover and the thread count, and computes the union of
 * those rectangles once, at construction.
 */
namespace Dranefen.PluginsInterface.Filtering
{
	public sealed class ProcessArguments
	{
		private int m_RunningThreads;
		private System.Drawing.Rectangle m_BoundingBox;
		private System.Drawing.Rectangle[] m_Bounds;
		public ProcessArguments(System.Drawing.Rectangle[] bounds, int runningThreads)
		{
			m_Bounds = bounds;
			m_BoundingBox = CalculateBoundingBox(bounds);
			m_RunningThreads = runningThreads;
		}
		public System.Drawing.Rectangle[] Bounds
		{
			get
			{
				return m_Bounds;
			}
		}
		public System.Drawing.Rectangle BoundingBox
		{
			get
			{
				return m_BoundingBox;
			}
		}
		public int RunningThreads
		{
			get
			{
				return m_RunningThreads;
			}
		}
		/// <summary>
		/// Starts from the first rectangle's edges and widens them over every other rectangle; for
		/// (0,0,10,10) and (20,5,5,20) the result is left 0, top 0, right 25, bottom 25. Null or
		/// empty input gives Rectangle.Empty.
		/// </summary>
		private System.Drawing.Rectangle CalculateBoundingBox(System.Drawing.Rectangle[] bounds)
		{
			if (bounds == null || bounds.Length == 0)
			{
				return System.Drawing.Rectangle.Empty;
			}
			if (bounds.Length == 1)
			{
				return bounds[0];
			}
			int top = bounds[0].Top;
			int left = bounds[0].Left;
			int bottom = bounds[0].Bottom;
			int right = bounds[0].Right;
			for (int i = 1; i < bounds.Length; i++)
			{
				if (bounds[i].Top < top)
				{
					top = bounds[i].Top;
				}
				if (bounds[i].Left < left)
				{
					left = bounds[i].Left;
				}
				if (bounds[i].Bottom > bottom)
				{
					bottom = bounds[i].Bottom;
				}
				if (bounds[i].Right > right)
				{
					right = bounds[i].Right;
				}
			}
			return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
		}
		/// <summary>
		/// Stops at the first rectangle that contains the point; Contains treats the right and
		/// bottom edges as outside, and a null bounds array makes this throw.
		/// </summary>
		public bool IsPointInRegion(int x, int y)
		{
			bool found = false;
			for (int i = 0; i < m_Bounds.Length && !found; i++)
			{
				found = m_Bounds[i].Contains(x, y);
			}
			return found;
		}
	}
}
