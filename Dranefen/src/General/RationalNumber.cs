/*
 * Two small value holders: RationalNumber keeps a numerator and denominator and divides them as
 * doubles, and StringSize keeps a width and height as text.
 */
namespace Dranefen.General
{
  public struct RationalNumber
  {
    public static readonly RationalNumber Empty = new RationalNumber();

    public long Numerator;
    public long Denominator;

    public static RationalNumber CreateValues(long numerator, long denominator)
    {
      RationalNumber rat = new RationalNumber();
      rat.Numerator = numerator;
      rat.Denominator = denominator;
      return rat;
    }

    public double GetResult()
    {
      // Floating-point division does not throw on a zero denominator: Empty gives 0/0, which is
      // NaN, and 1/0 gives positive infinity.
      return ((double)Numerator) / ((double)Denominator);
    }
  }

  [System.Serializable]
  public sealed class StringSize
  {
    public string Width;
    public string Height;

    public StringSize(string width, string height)
    {
      this.Width = width;
      this.Height = height;
    }

    public StringSize(int width, int height)
    {
      this.Width = width.ToString();
      this.Height = height.ToString();
    }

    public override string ToString()
    {
      int w;
      int h;

      w = int.Parse(Width);
      h = int.Parse(Height);

      return (w + h).ToString();
    }
  }
}
