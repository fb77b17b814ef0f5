/*
 * Holds an image's average ARGB colour with its brightness and saturation levels.
 */
#pragma warning disable 1591
using System;
namespace Dranefen.Imaging
{
  [Serializable]
  public class ImageStats
  {
    public int AverageColorArgb { get; set; }
    public double BrightnessLevel { get; set; }
    public double SaturationLevel { get; set; }
  }
}
