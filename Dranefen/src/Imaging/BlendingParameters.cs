/*
 * Pairs a BlendingHandler with the factor to pass it; both are set once in the constructor and
 * only readable afterwards.
 */
namespace Dranefen.Imaging
{
	public class BlendingParameters
	{
		private BlendingHandler blender;
		private double factor;
		
		public BlendingParameters(BlendingHandler blender, double factor)
		{
			this.blender = blender;
			this.factor = factor;
		}
		
		public BlendingHandler Blender { get { return this.blender; } }
		
		public double Factor { get { return this.factor; } }
	}
}
