/*
 * Per-pixel colour blend operations that fold one input ARGB pixel into an output pixel, which is
 * passed by ref and updated in place. Every method takes the same parameter list, so a caller can
 * swap one blend for another without changing the call. The input pixel is only read, and a double
 * factor tunes the strength of the blends that use it. Only Draw writes outputAlpha; every other
 * method changes just the red, green and blue channels of the output.
 */
namespace Dranefen.Imaging
{
	using Dranefen.General;
	
	public static class Blenders
	{
		public static void LightenDarken(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// The scale is the input intensity divided by 128, so an intensity of 128 leaves the
			// output unchanged, a higher one lightens it and a lower one darkens it.
			double k = ImagingHelpers.GetPixelIntensity(inputRed, inputGreen, inputBlue) / 128f;
			float a = inputAlpha / 255f;

			// Input alpha mixes the scaled channel with the original: at alpha 255 the full scale
			// applies, and at alpha 0 the channel keeps its own value.
			outputRed = Memory.CropToByte(outputRed * k * a + outputRed * (1 - a));
			outputGreen = Memory.CropToByte(outputGreen * k * a + outputGreen * (1 - a));
			outputBlue = Memory.CropToByte(outputBlue * k * a + outputBlue * (1 - a));
		}
		
		public static void IntensityMultiply(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// Casting to byte drops any fraction of the intensity before it is turned into a 0 to
			// 1 scale.
			byte intensity = (byte)ImagingHelpers.GetPixelIntensity(inputRed, inputGreen, inputBlue);
			double k = intensity / 255f;
			// Factors above 1 raise the scale to that power, which darkens mid tones more
			// strongly. For example, intensity 128 gives k ≈ 0.502, factor 2 gives ≈ 0.252, and
			// output red 200 becomes 50. Factors of 1 or less leave k as it is.
			if (factor > 1)
				k = System.Math.Pow(k, factor);
			outputRed = (byte)(outputRed * k);
			outputGreen = (byte)(outputGreen * k);
			outputBlue = (byte)(outputBlue * k);
		}
		
		public static void InverseIntensityMultiply(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			byte intensity = (byte)ImagingHelpers.GetPixelIntensity(inputRed, inputGreen, inputBlue);
			// The scale is inverted, so a bright input darkens the output and a black input leaves
			// it unchanged.
			double k = 1 - intensity / 255f;
			if (factor > 1)
				k = System.Math.Pow(k, factor);
			outputRed = (byte)(outputRed * k);
			outputGreen = (byte)(outputGreen * k);
			outputBlue = (byte)(outputBlue * k);
		}

		public static void Copy(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// Only colour is replaced; output alpha keeps its previous value.
			outputRed = inputRed;
			outputGreen = inputGreen;
			outputBlue = inputBlue;
		}
		
		public static void Addition(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			double red = outputRed;
			red += inputRed * factor;
			// The sum is capped at 255 before the cast. For example, output 200 plus input 100 at
			// factor 0.5 gives 250, while at factor 1 it gives 300, which is capped to 255.
			outputRed = (byte)System.Math.Min(red, 255);
			outputGreen = (byte)System.Math.Min(outputGreen + inputGreen * factor, 255);
			outputBlue = (byte)System.Math.Min(outputBlue + inputBlue * factor, 255);
		}
		
		public static void AddMinimum(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// The smallest input channel is added equally to all three output channels, so the
			// input's hue does not shift the output.
			byte minimum = System.Math.Min(System.Math.Min(inputRed, inputGreen), inputBlue);
			outputRed = (byte)System.Math.Min(outputRed + minimum * factor, 255);
			outputGreen = (byte)System.Math.Min(outputGreen + minimum * factor, 255);
			outputBlue = (byte)System.Math.Min(outputBlue + minimum * factor, 255);
		}
		
		public static void AddIntensity(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// Input intensity, scaled by factor, is added equally to every channel and capped at
			// 255.
			float intensity = ImagingHelpers.GetPixelIntensity(inputRed, inputGreen, inputBlue);
			outputRed = (byte)System.Math.Min(outputRed + intensity * factor, 255);
			outputGreen = (byte)System.Math.Min(outputGreen + intensity * factor, 255);
			outputBlue = (byte)System.Math.Min(outputBlue + intensity * factor, 255);
		}

		public static void Substraction(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			double red = outputRed;
			red -= inputRed * factor;
			// The difference is floored at 0 so that a large input cannot wrap the byte.
			outputRed = (byte)System.Math.Max(red, 0);
			outputGreen = (byte)System.Math.Max(outputGreen - inputGreen * factor, 0);
			outputBlue = (byte)System.Math.Max(outputBlue - inputBlue * factor, 0);
		}
		
		public static void SubstractMinimum(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// The smallest input channel is subtracted equally from each channel, floored at 0.
			byte minimum = System.Math.Min(System.Math.Min(inputRed, inputGreen), inputBlue);
			outputRed = (byte)System.Math.Max(outputRed - minimum * factor, 0);
			outputGreen = (byte)System.Math.Max(outputGreen - minimum * factor, 0);
			outputBlue = (byte)System.Math.Max(outputBlue - minimum * factor, 0);
		}
		
		public static void SubstractIntensity(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			float intensity = ImagingHelpers.GetPixelIntensity(inputRed, inputGreen, inputBlue);
			outputRed = (byte)System.Math.Max(outputRed - intensity * factor, 0);
			outputGreen = (byte)System.Math.Max(outputGreen - intensity * factor, 0);
			outputBlue = (byte)System.Math.Max(outputBlue - intensity * factor, 0);
		}

		public static void StandardAverage(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// The sum is computed as int, so it cannot overflow; halving then truncates, so 3 and
			// 4 average to 3.
			outputRed = (byte)((inputRed + outputRed) * 0.5);
			outputGreen = (byte)((inputGreen + outputGreen) * 0.5);
			outputBlue = (byte)((inputBlue + outputBlue) * 0.5);
		}
		
		public static void GeomtricAverage(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// The product fits in int (at most 65025). The square root is truncated, so 100 and 25
			// give 50.
			outputRed = (byte)System.Math.Sqrt(inputRed * outputRed);
			outputGreen = (byte)System.Math.Sqrt(inputGreen * outputGreen);
			outputBlue = (byte)System.Math.Sqrt(inputBlue * outputBlue);
		}

		public static void Maximum(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// Each channel is taken independently, so the result can mix channels from both
			// pixels.
			outputRed = System.Math.Max(outputRed, inputRed);
			outputGreen = System.Math.Max(outputGreen, inputGreen);
			outputBlue = System.Math.Max(outputBlue, inputBlue);
		}
		
		public static void Minimum(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			outputRed = System.Math.Min(outputRed, inputRed);
			outputGreen = System.Math.Min(outputGreen, inputGreen);
			outputBlue = System.Math.Min(outputBlue, inputBlue);
		}
		
		public static void Alpha(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			// Each input channel acts as a 0 to 1 mask on the matching output channel: 255 keeps
			// it, 0 clears it, and 128 turns 200 into 100.
			outputRed = (byte)(outputRed * inputRed / 255.0f);
			outputGreen = (byte)(outputGreen * inputGreen / 255.0f);
			outputBlue = (byte)(outputBlue * inputBlue / 255.0f);
		}
		
		/// <summary>
		/// Draws input color in output color.
		/// </summary>
		public static void Draw(byte inputAlpha, byte inputRed, byte inputGreen, byte inputBlue,
			ref byte outputAlpha, ref byte outputRed, ref byte outputGreen, ref byte outputBlue, double factor)
		{
			float a = inputAlpha / 255f;
			// Output alpha grows by the alpha of the input and is capped at 255; a transparent
			// input leaves it unchanged.
			outputAlpha = (byte)System.Math.Min(outputAlpha + inputAlpha, 255);
			// Linear interpolation by input alpha. For example, with alpha 128, output 0 and input
			// 200, the result is 200 × 0.502 ≈ 100.
			outputRed = (byte)(outputRed * (1 - a) + inputRed * a);
			outputGreen = (byte)(outputGreen * (1 - a) + inputGreen * a);
			outputBlue = (byte)(outputBlue * (1 - a) + inputBlue * a);
		}

	}
}
