using System;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Dranefen.General;
using Dranefen.Thumbnails;
using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// Represents a general text item along with text specific
	/// functionality and data.
	/// </summary>
	[Guid("ba19f198-631e-4c23-a8be-b06c87ae03e0"),
	Key("text")]
	public class TextItem : Item, IXmlParsableItem
	{
		#region members

		/// <summary>
		/// holds the mask that defines the deformation of the text area.
		/// if this field is <b>null</b>, the texts is not in shape and can
		/// move freely inside of its reserved area.
		/// </summary>
		private Bitmap mask = null;

		/// <summary>
		/// holds the path to the mask's file.
		/// </summary>
		private string maskPath = null;

		/// <summary>
		/// represents the text's reserved area.
		/// </summary>
		private RectangleF textArea = RectangleF.Empty;

		/// <summary>
		/// holds an array of points describing the transformation
		/// of the defined text area's rectangle. if this to <b>null</b>,
		/// the text will still be confined by the bounding rectangle of
		/// its reserved area but no transformation will take place.
		/// </summary>
		private PointF[] targetPoints = null;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new <see cref="TextItem"/> instance with no area, for templates that
		/// create the item by its type and then parse it.
		/// </summary>
		public TextItem()
			: this(null, RectangleF.Empty)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="TextItem"/> instance.
		/// </summary>
		/// <param name="targetPoints">the target points of the text area.</param>
		/// <param name="textArea">the text area's bounding rectangle.</param>
		public TextItem(PointF[] targetPoints, RectangleF textArea)
		{
			this.targetPoints = targetPoints;
			this.textArea = textArea;
		}

		/// <summary>
		/// Initializes a new <see cref="TextItem"/> instance.
		/// </summary>
		/// <param name="targetPoints">the target points of the text area.</param>
		/// <param name="textArea">the text area's bounding rectangle.</param>
		/// <param name="mask">the mask defining deformation.</param>
		public TextItem(PointF[] targetPoints, RectangleF textArea, Bitmap mask)
		{
			this.targetPoints = targetPoints;
			this.textArea = textArea;
			this.mask = mask;
		}

		/// <summary>
		/// Initializes a new <see cref="TextItem"/> instance.
		/// </summary>
		/// <param name="targetPoints">the target points of the text area.</param>
		/// <param name="textArea">the text area's bounding rectangle.</param>
		/// <param name="maskPath">the path to the mask defining deformation.</param>
		public TextItem(PointF[] targetPoints, RectangleF textArea, string maskPath)
		{
			this.targetPoints = targetPoints;
			this.textArea = textArea;
			this.maskPath = maskPath;
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets the text's reserved area.
		/// </summary>
		public RectangleF TextArea
		{
			get { return textArea;}
		}

		/// <summary>
		/// Gets an array of points describing the target
		/// points of the reserved area.
		/// </summary>
		public PointF[] TargetPoints
		{
			get {return targetPoints;}
		}

		#endregion

		#region implementation of Item

		/// <summary>
		/// Creates the configuration editor for the text item.
		/// </summary>
		/// <returns>an instance of <see cref="TextItemEditor"/>.</returns>
		/// <remarks>use this editor to modify the text item
		/// as necessary in an interactive designer.</remarks>
		public override ItemConfigurationEditor CreateConfigurationEditor()
		{
			return new TextItemEditor();
		}
		

		/// <summary>
		/// Causes the text to be drawn.
		/// </summary>
		/// <param name="ownerPage">the page this text belongs to.</param>
		/// <param name="config">the text item's configuration.</param>
		/// <param name="templateParams">information about the template's surface.</param>
		/// <param name="processParams">information about the current process.</param>
		/// <returns>a <see cref="TargetSurface"/> describing the result.</returns>
		public override TargetSurface Draw(Page ownerPage, 
			ItemConfiguration config, 
			TemplateGlobalParameters templateParams,
			ProcessParameters processParams)
		{
			// Any configuration other than TextItemConfig yields no surface, so the item is
			// skipped instead of failing.
			TextItemConfig textcfg = config as TextItemConfig;
			if (textcfg == null) {
				return null;
			}

			//there's nothing to do if no text was supplied
			if (textcfg.Text == String.Empty) {
				return null;
			}
			
			//draw the text to an image
			Fontexer fex = new Fontexer();
			// Only the placement is scaled. The text image below is rendered at the unscaled area
			// size and reaches the scaled size through the distortion onto the scaled points.
			RectangleF scaledTArea = ScaleFactory.ScaleRectangle(this.textArea, processParams.ScalingFactor);
			PointF[] scaledTPoints = ScaleFactory.ScalePoints(this.targetPoints, processParams.ScalingFactor);

			int x = 0;
			int y = 0;
			int width = processParams.ScaledSurfaceSize.Width;
			int height = processParams.ScaledSurfaceSize.Height;
			Rectangle bmpRect = new Rectangle(x, y, width, height);
			Point drawOffset = Point.Empty;

			//specify the properties of the text to draw
			Fontexer.TextProperties textparams = 
				new Fontexer.TextProperties(textcfg.Text, textcfg.Font, textcfg.Color);
				
			// The text is laid out from 0,0 in a rectangle the size of the unscaled area. Without
			// an area it gets the whole unscaled template surface. A rectangle at 0,0 with zero
			// size counts as no area.
			if (this.textArea != RectangleF.Empty) {
				textparams.TextArea = new RectangleF(0,0, this.textArea.Width, this.textArea.Height);
				if (this.targetPoints != null) {
					textparams.TextArea = new RectangleF(Point.Empty, this.textArea.Size);
				}
			}
			else {
				textparams.TextArea = new RectangleF(Point.Empty, templateParams.SurfaceSize);
			}

			textparams.TextFormat = textcfg.TextFormat;
			textparams.Shadowed = textcfg.Shadowed;
			textparams.ShadowOffset = textcfg.ShadowOffset;
			textparams.ShadowColor = textcfg.ShadowColor;

			//parameters are ready, so draw the text
			fex.Texts.Add(textparams);
			// Sizes are truncated, so 120.7 x 40.2 becomes 120 x 40. A width or height that
			// truncates to 0 makes the Bitmap constructor throw.
			Bitmap bmp = new Bitmap(
				(int)textparams.TextArea.Width, 
				(int)textparams.TextArea.Height, 
				PixelFormat.Format32bppArgb);

			fex.FillTextImage(bmp);

			//do we need to distort the text?
			PointF[] drawPoints;
			
			// Explicit target points give a free quadrilateral. Otherwise the scaled area's
			// corners are used clockwise from the top left, which keeps the text undistorted. Both
			// are mirrored on the scaled surface to follow the page's flip settings.
			if (scaledTPoints != null) {
				drawPoints = FlipFactory.FlipPoints(
					ownerPage.FlipHorizontally,
					ownerPage.FlipVertically,
					processParams.ScaledSurfaceSize,
					scaledTPoints);
			}
			else {
				// Without an area the text spans the whole scaled surface.
				if (scaledTArea == RectangleF.Empty) {
					scaledTArea = new RectangleF(PointF.Empty, processParams.ScaledSurfaceSize);
				}
				drawPoints = FlipFactory.FlipPoints(
					ownerPage.FlipHorizontally,
					ownerPage.FlipVertically,
					processParams.ScaledSurfaceSize,
					new PointF(scaledTArea.Left, scaledTArea.Top), 
					new PointF(scaledTArea.Right, scaledTArea.Top), 
					new PointF(scaledTArea.Right, scaledTArea.Bottom), 
					new PointF(scaledTArea.Left, scaledTArea.Bottom));
			}

			RectangleF box = ImagingHelpers.GetBoundingBox(drawPoints);
			Rectangle maskBounding = new Rectangle(
				(int)box.Left, (int)box.Top, 
				(int)box.Width, (int)box.Height);

			//flip text image, if necessary
			FlipFactory.FlipBitmap(
				ownerPage.FlipHorizontally,
				ownerPage.FlipVertically,
				templateParams.SurfaceSize,
				bmp);

			// the points used for distorting must be normalized (no rotation)
			// to get correct results
			PointF[] normalizedPoints = ImagingHelpers.NormalizePoints(drawPoints);
			RectangleF normPointsRect = ImagingHelpers.GetBoundingBox(normalizedPoints);
			RectangleF drawPointsRect = ImagingHelpers.GetBoundingBox(drawPoints);
			
			// Right and Bottom are used instead of Width and Height, so normalized points that do
			// not start at the origin still fit in the target bitmap. A right edge of 200.6 gives
			// a width of 200.
			Size normTargetSize = new Size(
				(int)normPointsRect.Right,
				(int)normPointsRect.Bottom);

			//store the draw position
			drawOffset = new Point((int)drawPointsRect.Left, (int)drawPointsRect.Top);

			Bitmap dist = ImagingHelpers.DistortImage(bmp, normalizedPoints, normTargetSize, true);
			// The undistorted image is released once the distorted one replaces it.
			bmp.Dispose();
			bmp = dist;

			//check if we have a mask so we could use it to mask Text image
			Bitmap tmp = this.mask;

			// A mask given by path is loaded on the first draw and kept in this.mask for later
			// draws. File.Exists returns false for a null path, so items without a mask file skip
			// this.
			if ((tmp == null) && File.Exists(this.maskPath)) {
				this.mask = new Bitmap( this.maskPath);
			}

			if (this.mask != null) {
				// The cached mask is never altered. FlipBitmap works on the bitmap it is given, so
				// a copy is taken, resampled to the scaled surface when scaling is in effect.
				if (processParams.ScalingFactor == 1) {
					tmp = ImagingHelpers.FastImageCopy(this.mask);
				}
				else {
					ThumbnailAttributes maskAttrs = new ThumbnailAttributes(
						processParams.ScaledSurfaceSize,
						ThumbnailFitTypes.ConstrainedToFill);
					maskAttrs.BackgroundBrush = null;
					tmp = ThumbnailCreator.FromImage(this.mask, maskAttrs);
				}

				FlipFactory.FlipBitmap(
					ownerPage.FlipHorizontally,
					ownerPage.FlipVertically,
					processParams.ScaledSurfaceSize, 
					tmp);

				ImagingHelpers.ApplyMask(bmp, tmp, drawOffset);
				// Only the per-draw copy is disposed, because the cached mask must survive for the
				// next draw.
				if (tmp != this.mask) {
					tmp.Dispose();
				}
			}
			
			//create and return the target surface
			return new TargetSurface(bmp, drawOffset);
		}

		#endregion
		
		#region IParsableItem Members
		public void ParseItem(XmlBasedTemplate template, XmlNode node) {
			textArea = XmlBasedTemplate.Parser.GetRectangleF(node.SelectSingleNode("local-area"));

			targetPoints = XmlBasedTemplate.Parser.GetPointFArray(node.SelectSingleNode("target"));
			if (targetPoints != null) {
				// Exactly four points are needed, one per corner. Any other count falls back to
				// the plain rectangle of the area.
				if (this.targetPoints.Length != 4) {
					this.targetPoints = null;
				}
			}

			// get the mask (if any)
			XmlNode maskNode = node.SelectSingleNode("mask");
			if (maskNode != null)  {
				XmlAttribute maskTypeAttr = maskNode.Attributes["type"];
				// Without type="file" the element text is taken as an embedded Base64 bitmap and
				// decoded immediately.
				bool isMaskFileReference = (maskTypeAttr != null) && (maskTypeAttr.Value == "file");

				// An empty mask element means no mask.
				if (maskNode.InnerText != string.Empty) {
					if (isMaskFileReference) {
						// File masks are resolved against the template's additionals folder and
						// are only loaded when drawn.
						this.maskPath = Path.Combine(template.FullAdditionalsFolder, maskNode.InnerText);
					}
					else {
						this.mask = Base64Encoding.FromBase64<Bitmap>(maskNode.InnerText);
					}
				}
			}
		}
		#endregion
	}
}
