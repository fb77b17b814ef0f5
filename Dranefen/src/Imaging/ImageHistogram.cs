/*
 * Turns per-channel colour counts into a drawn histogram image. ImageHistogramData holds up to
 * four 256-bin count arrays (red, green, blue, intensity), selected by a Channels mask. Its
 * GetMaximum picks the count that maps to full height under a NormalizationType and caches each
 * result. FromHistogramData scales each included channel into a closed polygon and fills or
 * outlines it on a new Bitmap. FromFile, FromStream and FromImage chain in that order, and any
 * failure while loading returns null.
 */
#pragma warning disable 1591
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Dranefen.Imaging
{
  public static partial class ImageHistogram
  {
    private static object syncRoot = new object();

    #region Types...
    /// <summary>
    /// Values combine as bits; RGB is its own intensity bit, separate from the three colour bits.
    /// </summary>
    [Flags]
    public enum Channels
    {
      R=0x0001, // Red component 
      G=0x0002, // Green component
      B=0x0004, // Blue component
      RGB=0x0008, // Intensity
      Colors=0x0007, // Red, Green, Blue components
      All=0x000F // Red, Green, Blue, Intensity
    }
    public enum NormalizationType
    { 
      Maximum, 
      Median, 
      Average,
      TopOff,
      /// <summary>
      /// Normalized has the same value as Average, so GetMaximum handles the two identically.
      /// </summary>
      Normalized = Average
    }
    
    /// <summary>
    /// Setters are private, but the arrays are kept by reference and returned as is, so their
    /// contents can still change from outside.
    /// </summary>
    public class ImageHistogramData
    { 
      Channels channels=Channels.All;
      uint[] 
        countR=null, 
        countG=null, 
        countB=null, 
        countRGB=null;
      uint maximum=0;
      
      /// <summary>
      /// Maximum is stored as given and not checked against the arrays; arrays for channels outside
      /// the mask can be null because only included channels are read.
      /// </summary>
      public ImageHistogramData(Channels channels, uint[] countR, uint[] countG, uint[] countB, uint[] countRGB, uint maximum)
      { 
        this.Channels=channels;
        this.RedCounts=countR;
        this.GreenCounts=countG;
        this.BlueCounts=countB;
        this.RGBCounts=countRGB;
        this.Maximum=maximum;
      }
      
      public Channels Channels
      { get { return this.channels; }
        private set { this.channels=value; }
      }
      public uint[] RedCounts
      { get { return this.countR; }
        private set { this.countR=value; }
      }
      public uint[] GreenCounts
      { get { return this.countG; }
        private set { this.countG=value; }
      }
      public uint[] BlueCounts
      { get { return this.countB; }
        private set { this.countB=value; }
      }
      public uint[] RGBCounts
      { get { return this.countRGB; }
        private set { this.countRGB=value; }
      }
      public uint Maximum
      { get { return this.maximum; }
        private set { this.maximum=value; }
      }
      
      public bool IncludeRedChannel
      { get { return (this.Channels & Channels.R)!=0; } }
      public bool IncludeGreenChannel
      { get { return (this.Channels & Channels.G)!=0; } }
      public bool IncludeBlueChannel
      { get { return (this.Channels & Channels.B)!=0; } }
      public bool IncludeRGBChannel
      { get { return (this.Channels & Channels.RGB)!=0; } }
      
      // Cached maximums.
      uint maxNormalised=uint.MaxValue;
      /// <summary>
      /// uint.MaxValue marks a slot as not yet computed, so a result equal to uint.MaxValue is
      /// recomputed on each call. The caches do not notice later changes to the count arrays.
      /// </summary>
      uint maxMedian=uint.MaxValue;
      uint maxTopOff=uint.MaxValue;
		  /// <summary>
		  /// Returns the count that FromHistogramData draws at full height, or 0 for an
		  /// unrecognised type. Each included array needs at least 253 entries for index 252.
		  /// </summary>
		  public uint GetMaximum(NormalizationType normaliztionType)
      {
        bool 
          hasR = IncludeRedChannel, 
          hasG = IncludeGreenChannel, 
          hasB = IncludeBlueChannel, 
          hasIntensity = IncludeRGBChannel;
        
        switch(normaliztionType)
        {
          case NormalizationType.Maximum: return this.Maximum;
          case NormalizationType.Average: 
            if(this.maxNormalised!=uint.MaxValue) return this.maxNormalised;
            
            uint
              avgR=0, 
              avgG=0, 
              avgB=0, 
              avgIntensity=0;
            // Sums bins 0 to 254 of each included channel.
            for(int i=0; i<255; i++)
            {
              if(hasR) avgR += RedCounts[i];
              if(hasG) avgG += GreenCounts[i];
              if(hasB) avgB += BlueCounts[i];
              if(hasIntensity) avgIntensity += RGBCounts[i];
            }
            // Each sum is divided by 128; for example, a sum of 12800 gives 100. The largest
            // channel result is cached and returned.
            if(hasR) avgR = (uint) ( ((float) avgR) / 128.0f );
            if(hasG) avgG = (uint) ( ((float) avgG) / 128.0f );	
            if(hasB) avgB = (uint) ( ((float) avgB) / 128.0f );
            if(hasIntensity) avgIntensity = (uint) ( ((float) avgIntensity) / 128.0f );
            
            return maxNormalised=Math.Max( 
              Math.Max( 
                Math.Max(avgR, avgG), 
                avgB ), 
              avgIntensity );
          case NormalizationType.Median:
          case NormalizationType.TopOff:
            if(normaliztionType==NormalizationType.Median && maxMedian!=uint.MaxValue) return this.maxMedian;
            if(normaliztionType==NormalizationType.TopOff && maxTopOff!=uint.MaxValue) return this.maxTopOff;
            
            uint
              medR=0, 
              medG=0, 
              medB=0, 
              medIntensity=0;
            
            // The sort works on a clone so the count arrays keep bin order. Index 128 is the
            // middle of 256 ascending counts. Index 252 leaves the three largest counts above the
            // scale, so those peaks overshoot the top and are clipped instead of flattening the
            // rest of the plot.
            int topOffIndex = normaliztionType==NormalizationType.TopOff ? 252 : 128;
            if(hasR) { uint[] red = (uint[])RedCounts.Clone(); Array.Sort(red); medR = red[topOffIndex]; }
            if(hasG) { uint[] green = (uint[])GreenCounts.Clone(); Array.Sort(green); medG = green[topOffIndex]; }
            if(hasB) { uint[] blue = (uint[])BlueCounts.Clone(); Array.Sort(blue); medB = blue[topOffIndex]; }
            if(hasIntensity) { uint[] intensity = (uint[])RGBCounts.Clone(); Array.Sort(intensity); medIntensity = intensity[topOffIndex]; }
            
            // Channels outside the mask stay at 0, so they never win the Math.Max.
            uint med = Math.Max( 
              Math.Max( 
                Math.Max(medR, medG), 
                medB ), 
              medIntensity );
            
            if(normaliztionType==NormalizationType.Median)
            { maxMedian=med; return maxMedian; }
            else if(normaliztionType==NormalizationType.TopOff)
            { maxTopOff=med; return maxTopOff; }
            break;
          default: break;
        }
        return 0;
      }
	  }
    #endregion
    #region Methods...
    /// <summary>
    /// Returns a new Bitmap of surfaceSize that the caller owns and must dispose, or null for null
    /// data or a zero width or height. Each included channel needs at least 256 counts.
    /// </summary>
    public static Bitmap FromHistogramData(ImageHistogramData data, Size surfaceSize, byte alpha, Channels channel, NormalizationType normaliztionType, bool fillHistogram, bool drawContour)
    {
      if(data==null || surfaceSize.Width==0 || surfaceSize.Height==0) return null;
      
      uint
        [] countR = data.RedCounts, 
        countG = data.GreenCounts, 
        countB = data.BlueCounts, 
        countRGB = data.RGBCounts;		
      uint maximum = data.GetMaximum(normaliztionType);
      
      // A zero maximum (an empty histogram or an unrecognised type) becomes 1 to avoid dividing by
      // zero.
      if(maximum==0) maximum=1;
              
      bool 
        includeR = data.IncludeRedChannel, 
        includeG = data.IncludeGreenChannel, 
        includeB = data.IncludeBlueChannel, 
        includeIntensity = data.IncludeRGBChannel;
      
      // Spreads 256 bins across the width; at width 512, bin i sits at x = 2i.
      float widthDivisor = (float) surfaceSize.Width / (float) 256;
      
      SolidBrush 
        brushR = null, 
        brushG = null, 
        brushB = null, 
        brushForIntensity = null;
      Pen
        penR = null,
        penG = null,
        penB = null,
        penI = null;
      // Brushes and pens are created only for the requested modes, and the disposal at the end
      // checks the same flags.
      if(fillHistogram)
      {
        brushR = new SolidBrush ( Color.FromArgb(alpha, 255, 0, 0) );
        brushG = new SolidBrush ( Color.FromArgb(alpha, 0, 255, 0) );
        brushB = new SolidBrush ( Color.FromArgb(alpha, 0, 0, 255) );
        brushForIntensity = new SolidBrush ( Color.FromArgb(alpha, 0, 0, 0) );
      }
      if(drawContour)
      {
        penR = new Pen ( Color.FromArgb(alpha, 255, 0, 0), 1 );
        penG = new Pen ( Color.FromArgb(alpha, 0, 255, 0), 1 );
        penB = new Pen ( Color.FromArgb(alpha, 0, 0, 255), 1 );
        penI = new Pen ( Color.FromArgb(alpha, 0, 0, 0), 1 );
      }
      
      // Each run of repeated heights stores no point, which pays for the one step point added when
      // the run ends. So a channel stores at most 256 points, plus two slots for the closing
      // corners.
      PointF[] 
        pointsArrayR = new PointF[259], 
        pointsArrayG = new PointF[258], 
        pointsArrayB = new PointF[258], 
        pointsArrayIntensity = new PointF[258];
      
      int
        ri=0, 
        gi=0, 
        bi=0, 
        ii=0;

      // Set while bins repeat the last stored height, so a step point is inserted once the height
      // changes.
      bool
        lastIsRedDuplicate = false, 
        lastIsGreenDuplicate = false, 
        lastIsBlueDuplicate = false, 
        lastIsIntensityDuplicate = false;
      
      Bitmap bitmap=new Bitmap(surfaceSize.Width, surfaceSize.Height);
      using(System.Drawing.Graphics g=System.Drawing.Graphics.FromImage(bitmap))
      {
        g.SmoothingMode=SmoothingMode.HighQuality;
        // Rounding to whole pixels makes neighbouring bins share a height more often, which lets
        // more points be dropped.
        int roundDecimials=0;		
        for(int i=0; i<256; i++)
        {
          float x = (i*widthDivisor);
          if(includeR)
          {
            // For example, with height 100, maximum 50 and count 25: 25/50*100 = 50, so y = 100 -
            // 50 = 50. A count above the maximum gives a negative y, above the top edge.
            float y1 = ((float)countR[i] / (float)maximum) * ((float)surfaceSize.Height);
            y1 = (float) surfaceSize.Height - (float) Math.Round(y1, roundDecimials);
            // A point is stored only when the height changes. After a run of equal heights, the
            // old height is first repeated at this x, giving a flat plateau and then a vertical
            // step. With width 256, heights 80, 80, 80, 60 at bins 0 to 3 store (0,80), (3,80) and
            // (3,60). A run lasting through bin 255 is never closed, so the outline runs straight
            // from its last point to the bottom-right corner.
            if(ri==0 || pointsArrayR[ri-1].Y != y1)
            {
              if(lastIsRedDuplicate) { pointsArrayR[ri] = new PointF(x, pointsArrayR[ri-1].Y); ri++; lastIsRedDuplicate=false; }
              pointsArrayR[ri] = new PointF(x, y1); ri++;
            }
            else lastIsRedDuplicate=true;
          }		
          
          if(includeG)
          {
            float y2 = ((float)countG[i] / (float)maximum) * ((float)surfaceSize.Height);
            y2 = (float) surfaceSize.Height - (float) Math.Round(y2, roundDecimials);
            if(gi==0 || pointsArrayG[gi-1].Y != y2)
            {
              if(lastIsGreenDuplicate) { pointsArrayG[gi] = new PointF(x, pointsArrayG[gi-1].Y); gi++; lastIsGreenDuplicate=false; }
              pointsArrayG[gi] = new PointF(x, y2); gi++;
            }
            else lastIsGreenDuplicate=true;
          }
            
          if(includeB)
          {
            float y3 = ((float)countB[i] / (float)maximum) * ((float)surfaceSize.Height);
            y3 = (float) surfaceSize.Height - (float) Math.Round(y3, roundDecimials);
            if(bi==0 || pointsArrayB[bi-1].Y != y3)
            {
              if(lastIsBlueDuplicate) { pointsArrayB[bi] = new PointF(x, pointsArrayB[bi-1].Y); bi++; lastIsBlueDuplicate=false; }
              pointsArrayB[bi] = new PointF(x, y3); bi++;
            }
            else lastIsBlueDuplicate=true;
          }
          
          
          if(includeIntensity)
          {
            float y4 = ((float)countRGB[i] / (float)maximum) * ((float)surfaceSize.Height);
            y4 = (float) surfaceSize.Height - (float) Math.Round(y4, roundDecimials);
            if(ii==0 || pointsArrayIntensity[ii-1].Y != y4)
            {
              if(lastIsIntensityDuplicate) { pointsArrayIntensity[ii] = new PointF(x, pointsArrayIntensity[ii-1].Y); ii++; lastIsIntensityDuplicate=false; }
              pointsArrayIntensity[ii] = new PointF(x, y4); ii++;
            }
            else lastIsIntensityDuplicate=true;
          }
        }
        
        
        // Adds the bottom-right and bottom-left corners so each polygon closes along the bottom
        // edge. Unused channels also get them, at indices 0 and 1, but are never drawn.
        pointsArrayR[ri] 
          = pointsArrayG[gi] 
          = pointsArrayB[bi] 
          = pointsArrayIntensity[ii]
          = new PointF(surfaceSize.Width, surfaceSize.Height);
        pointsArrayR[ri+1]
          = pointsArrayG[gi+1]
          = pointsArrayB[bi+1]
          = pointsArrayIntensity[ii+1]
          = new PointF(0, surfaceSize.Height);
        
        
        // Resize drops the unused tail, which would otherwise add default (0,0) points to the
        // polygon. Intensity is drawn first so the colour channels land on top of it.
        if(includeIntensity)
        {
          Array.Resize<PointF>(ref pointsArrayIntensity, ii + 2);
          if(fillHistogram)
            g.FillPolygon(brushForIntensity, pointsArrayIntensity);
          if(drawContour)
            g.DrawPolygon(penI, pointsArrayIntensity);
        }
        
        if(includeR)
        {
          Array.Resize<PointF>(ref pointsArrayR, ri + 2);
          if(fillHistogram)
            g.FillPolygon(brushR, pointsArrayR);
          if(drawContour)
            g.DrawPolygon(penR, pointsArrayR);
        }
        
        if(includeG)
        {
          Array.Resize<PointF>(ref pointsArrayG, gi + 2);
          if(fillHistogram)
            g.FillPolygon(brushG, pointsArrayG);
          if(drawContour)
            g.DrawPolygon(penG, pointsArrayG);
        }
        
        if(includeB)
        {
          Array.Resize<PointF>(ref pointsArrayB, bi + 2);
          if(fillHistogram)
            g.FillPolygon(brushB, pointsArrayB);
          if(drawContour)
            g.DrawPolygon(penB, pointsArrayB);
        }
      }
      
      if(fillHistogram)
      {
        brushR.Dispose(); 
        brushG.Dispose(); 
        brushB.Dispose(); 
        brushForIntensity.Dispose(); 
      }
      if(drawContour)
      {
        penR.Dispose(); 
        penG.Dispose(); 
        penB.Dispose(); 
        penI.Dispose();
      }
      
      return bitmap;
    }
    
    
    public static Bitmap FromImage(Bitmap image, Size surfaceSize, byte alpha, Channels channel)
    {
      return FromImage(image, Rectangle.Empty, surfaceSize, alpha, channel, NormalizationType.TopOff, true, false);
    }
    /// <summary>
    /// Returns null when neither fill nor outline is requested, because nothing would be drawn.
    /// </summary>
    public static Bitmap FromImage(Bitmap image, Rectangle sourceRectangle, Size surfaceSize, byte alpha, Channels channel, NormalizationType normaliztionType, bool fillHistogram, bool drawContour)
    {
      if(image==null || surfaceSize.Width==0 || surfaceSize.Height==0 || (!fillHistogram && !drawContour)) return null;
      
      ImageHistogramData data = GetImageHistogramData(image, sourceRectangle, channel);
      return FromHistogramData(data, surfaceSize, alpha, channel, normaliztionType, fillHistogram, drawContour);
    }
    public static Bitmap FromFile(string imagePath, bool fastLoading, Size surfaceSize, byte alpha, Channels channel)
    {
      return FromFile(imagePath, fastLoading, Rectangle.Empty, surfaceSize, alpha, channel, NormalizationType.TopOff, true, false);
    }
    /// <summary>
    /// The file is closed in finally. Any exception, from opening through drawing, is swallowed and
    /// yields null.
    /// </summary>
    public static Bitmap FromFile(string imagePath, bool fastLoading, Rectangle sourceRectangle, Size surfaceSize, byte alpha, Channels channel, NormalizationType normaliztionType, bool fillHistogram, bool drawContour)
    {
      FileStream s = null;
      Bitmap surface = null;
      try
      {
        s = File.OpenRead(imagePath);
        surface = FromStream(s, fastLoading, sourceRectangle, surfaceSize, alpha, channel, normaliztionType, fillHistogram, drawContour);
      }
      catch{ }
      finally
      { if(s!=null) { s.Close(); s.Dispose(); } }
      return surface;
    }
    
    public static Bitmap FromStream(Stream sourceStream, bool fastLoading, Size surfaceSize, byte alpha, Channels channel)
    {
      return FromStream(sourceStream, fastLoading, Rectangle.Empty, surfaceSize, alpha, channel, NormalizationType.TopOff, true, false);
    }
    public static Bitmap FromStream(Stream sourceStream, bool fastLoading, Rectangle sourceRectangle, Size surfaceSize, byte alpha, Channels channel, NormalizationType normaliztionType, bool fillHistogram, bool drawContour)
    {
      // The image is decoded with embedded colour management, and fastLoading turns off image-data
      // validation. A decoded image that isn't a Bitmap becomes null through the as cast, so
      // FromImage returns null. The caller's stream is left open, and the returned histogram is a
      // separate Bitmap from the decoded image released in finally.
      Bitmap bitmapFromFile = null, surface = null;
      try
      {
        bitmapFromFile = Image.FromStream(sourceStream, true, !fastLoading) as Bitmap;
        surface = FromImage(bitmapFromFile, sourceRectangle, surfaceSize, alpha, channel, normaliztionType, fillHistogram, drawContour);
      }
      catch{ }
      finally
      { 
        Dranefen.General.Memory.DisposeObject(bitmapFromFile);
      }
      return surface;
    }
    #endregion
  }
}
