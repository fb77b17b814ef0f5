using System.Collections.Generic;
using System.Resources;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

namespace Dranefen.GUI
{
	#region SkinDataStructure

	/// <summary>
	/// This class represents the skin data of a BaseControl.
	/// </summary>
	public sealed class SkinDataStructure
	{
		/// <summary>
		/// The average coordinates for all skin sections.
		/// </summary>
		public ImageCoords ImageCoords = null;

		/// <summary>
		/// A collection of images with the base color already applied.
		/// </summary>
		private Dictionary<Color, ImagesStructure> coloredBases = new Dictionary<Color, ImagesStructure>();

		#region Classwide variables

		/// <summary>
		/// The skin's XmlNode object.
		/// </summary>
		public XmlNode XmlData = null;

		/// <summary>
		/// The general data container.
		/// </summary>
		public XmlNode TypeData = null;

		/// <summary>
		/// The skin bitmap.
		/// </summary>
		public Bitmap SkinBitmap = null;

		/// <summary>
		/// The skin's image filename.
		/// </summary>
		public string ImageFileName = null;

		/// <summary>
		/// The skin path, file name or resource ID.
		/// </summary>
		public string SkinPath = null;

		/// <summary>
		/// Whether the skin contains an active state.
		/// </summary>
		public bool ActiveAvailable = false;

		/// <summary>
		/// Whether the skin contains a hover state.
		/// </summary>
		public bool HoverAvailable = false;

		/// <summary>
		/// Whether the skin contains a focus state.
		/// </summary>
		public bool FocusAvailable = false;
		
		/// <summary>
		/// Whether the skin contains non-client area image data.
		/// </summary>
		public bool HasNCArea = true;

		/// <summary>
		/// The vertical texture wrap mode.
		/// </summary>
		public TextureWrapMode VerticalWrap = TextureWrapMode.Stretch;

		/// <summary>
		/// The horizontal texture wrap mode.
		/// </summary>
		public TextureWrapMode HorizontalWrap = TextureWrapMode.Stretch;

		/// <summary>
		/// The center texture wrap mode.
		/// </summary>
		public TextureWrapMode CenterWrap = TextureWrapMode.Stretch;

		/// <summary>
		/// The number of frames per second in an animation.
		/// </summary>
		public byte EffectFPS = 24;

		/// <summary>
		/// The skin's active state fade settings.
		/// </summary>
		public FadeTime ActiveTime = new FadeTime(100, 500);

		/// <summary>
		/// The skin's hover state fade settings.
		/// </summary>
		public FadeTime HoverTime = new FadeTime(100, 1000);

		/// <summary>
		/// The skin's focus state fade settings.
		/// </summary>
		public FadeTime FocusTime = new FadeTime(500, 1000);

		/// <summary>
		/// The skin's painting size.
		/// </summary>
		public Size DefaultSize;

		/// <summary>
		/// The skin's back color.
		/// </summary>
		public Color DefaultBackColor;

		/// <summary>
		/// Whether the skin's state effects should be shown by default.
		/// </summary>
		public ExpandedBoolean DefaultShowEffects;

		/// <summary>
		/// Whether the skin has dynamic base colors and should allow no skinned controls to have their base color altered.
		/// </summary>
		public bool UseBaseColor;

		/// <summary>
		/// The skin's base color.
		/// </summary>
		public Color DefaultBaseColor;

		/// <summary>
		/// Whether the skin should always show a normal state unless an active or hover state also exists.
		/// </summary>
		public ExpandedBoolean DefaultNormalAlwaysOn;

		/// <summary>
		/// The skin's default text alignment.
		/// </summary>
		public ContentAlignment DefaultTextAlign = ContentAlignment.MiddleCenter;

		/// <summary>
		/// The skin's default font.
		/// </summary>
		public Font DefaultFont;

		/// <summary>
		/// The skin's default font color.
		/// </summary>
		public Color DefaultForeColor;

		/// <summary>
		/// Whether text shadows should be enabled by default.
		/// </summary>
		public ExpandedBoolean DefaultShadowEnabled;

		/// <summary>
		/// The skin's default text shadow offset.
		/// </summary>
		public Point DefaultShadowOffset = new Point(1, 1);

		/// <summary>
		/// The skin's default text shadow color.
		/// </summary>
		public Color DefaultShadowColor = Color.FromArgb(100, Color.Black);

		/// <summary>
		/// The skin's background piece images.
		/// </summary>
		public ImagesStructure Base = new ImagesStructure();

		/// <summary>
		/// The skin's normal state piece images.
		/// </summary>
		public ImagesStructure Normal = new ImagesStructure();

		/// <summary>
		/// The skin's hover state piece images.
		/// </summary>
		public ImagesStructure Hover = new ImagesStructure();

		/// <summary>
		/// The skin's active state piece images.
		/// </summary>
		public ImagesStructure Active = new ImagesStructure();

		/// <summary>
		/// The skin's focus state piece images.
		/// </summary>
		public ImagesStructure Focus = new ImagesStructure();

		/// <summary>
		/// The skin's pushed state piece images.
		/// </summary>
		public ImagesStructure Pushed = new ImagesStructure();

		/// <summary>
		/// The skin's disabled state piece images.
		/// </summary>
		public ImagesStructure Disabled = new ImagesStructure();

		#endregion

		#region Helper functions

		/// <summary>
		/// Return the base for use given a specific base color, recoloring it if necessary and storing it for use later as well as future use.
		/// </summary>
		/// <param name="baseColor">The color of the base.</param>
		/// <returns>An ImagesStructure object containing the base.</returns>
		public ImagesStructure GetColoredBase(Color baseColor)
		{
			// Coloured bases are cached per colour for the life of this structure, so each
			// distinct colour costs one full set of bitmap clones that is never released. Asking
			// twice for the same colour returns the same instance.
			if (!coloredBases.ContainsKey(baseColor))
			{
				ImagesStructure img = new ImagesStructure();
				// The eight border pieces are only cut when the skin keeps its non-client area, so
				// they stay null otherwise and cloning them here would throw.
				if (this.HasNCArea)
				{
					// Each piece is cloned before filling so that the shared Base images stay
					// uncoloured and can be recoloured again for another colour.
					img.Bottom = this.Base.Bottom.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.Bottom, baseColor, false);
					img.BottomLeft = this.Base.BottomLeft.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.BottomLeft, baseColor, false);
					img.BottomRight = this.Base.BottomRight.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.BottomRight, baseColor, false);
					img.Left = this.Base.Left.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.Left, baseColor, false);
					img.Right = this.Base.Right.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.Right, baseColor, false);
					img.Top = this.Base.Top.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.Top, baseColor, false);
					img.TopLeft = this.Base.TopLeft.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.TopLeft, baseColor, false);
					img.TopRight = this.Base.TopRight.Clone() as Bitmap;
					Dranefen.Imaging.ImagingHelpers.FillColor(img.TopRight, baseColor, false);
				}
				// The centre piece always exists, whether or not the skin has a non-client area.
				img.Center = this.Base.Center.Clone() as Bitmap;
				Dranefen.Imaging.ImagingHelpers.FillColor(img.Center, baseColor, false);
				coloredBases.Add(baseColor, img);
			}

			return coloredBases[baseColor];
		}

		#endregion
	}
	#endregion
}
