using System;
using System.Drawing;

namespace Dranefen.General
{
	/// <summary>
	/// Provides extra mathematical methods and functions.
	/// </summary>
	public static class MathExtra
	{
		/// <summary>
		/// Returns the integer non-negative factorial value of n.
		/// </summary>
		public static long Factorial(int n)
		{
			// Any n of 1 or less, including negative n, skips the loop and returns 1. Long
			// overflows without an error for n above 20; for example, 20! = 2432902008176640000.
			long factorial = 1;

			for (long i = 2; i <= n; i++)
			{
				factorial *= i;
			}

			return factorial;
		}
	

		/// <summary>
		/// Returns the n choose k combinations value.
		/// </summary>
		public static long Choose(long n, long k)
		{
			// Multiplies the larger tail first and then divides out the smaller factorial. For
			// example, Choose(5,2) multiplies 4·5 = 20 and then divides by 2, giving 10. Each
			// division is exact because every prefix product of consecutive integers divides
			// evenly.
			ulong r = 1;

			for (long i = Math.Max(k, n - k) + 1; i <= n; ++i)
			{
				// Unsigned and unchecked, so large n wraps silently before the divisions run.
				r *= (ulong)i;
			}

			for (long i = 2; i <= Math.Min(k, n - k); ++i)
			{
				r /= (ulong)i;
			}

			return (long)r;
		}



		/// <summary>
		/// Converts the polar coordinates (r, a) to Cartesian coordinates (x, y).
		/// </summary>
		public static void PolarToCartesian(double r, double a, ref double x, ref double y)
		{
			x = r * Math.Cos(a);
			y = r * Math.Sin(a);
		}

		/// <summary>
		/// Converts the Cartesian coordinates (x, y) to polar coordinates (r, a).
		/// </summary>
		public static void CartesianToPolar(double x, double y, ref double r, ref double a)
		{
			// Atan2 gives an angle in (-π, π] that respects the quadrant; (0,0) gives angle 0 and
			// radius 0.
			a = Math.Atan2(y, x);
			r = Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Returns the equivalent degrees for the specified radians value.
		/// </summary>
		public static float RadiansToDegrees(float radians)
		{
            // 180/π is about 57.2958, so π radians gives 180 degrees; the double product is
            // narrowed to float.
            return (float)(radians * (180 / Math.PI));
		}

		/// <summary>
		/// Returns the equivalent radians for the specified degrees value.
		/// </summary>
		public static float DegreesToRadians(float degrees)
		{
            return (float)(degrees * (Math.PI / 180));
		}

		/// <summary>
		/// Calculates the distance between two coordinates in Cartesian space.
		/// </summary>
		public static float Distance(float x1, float y1, float x2, float y2)
		{
			return (float)Math.Sqrt((float)((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)));
		}

		/// <summary>
		/// Calculates the distance between two 3-D coordinates in Cartesian space.
		/// </summary>
		public static float Distance(float x1, float y1, float z1, float x2, float y2, float z2)
		{
			return (float)Math.Sqrt((float)((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1)));
		}

		/// <summary>
		/// Calculates the distance between two Point values in Cartesian space.
		/// </summary>
		public static float Distance(PointF p1, PointF p2)
		{
			return (float)Math.Sqrt((float)((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y)));
		}

		/// <summary>
		/// Calculates the distance between two coordinates in Cartesian space.
		/// </summary>
		public static double Distance(double x1, double y1, double x2, double y2)
		{
			return Math.Sqrt((double)((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)));
		}
	}
}
