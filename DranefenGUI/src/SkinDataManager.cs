/*
 * Loads a control skin's XML and the bitmap pieces cut from it, caching each finished
 * SkinDataStructure. GetStructure is the entry point: it builds a key from the skin path and the
 * current thread, and returns a cached structure or has GetNewStructure build one. Building walks
 * the root's children: Options fill scalar defaults, Type loads the bitmap, the nine-slice
 * coordinates and the state images, and General is kept as a raw node. Resources embedded under
 * "Dranefen.SkinRes" are tried first. Files are the fallback, read from the given path in design
 * mode or from a Skins folder beside the assembly at run time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Dranefen.General;
using Dranefen.Imaging;
using Dranefen.Skin;

namespace Dranefen.GUI
{
	#region SkinDataStructure

	/// <summary>
	/// This class loads and caches the skin data of BaseControls.
	/// </summary>
	public static class SkinDataManager
	{
		/// <summary>
		/// A collection of structures representing already loaded skins.
		/// </summary>
		private static Dictionary<string, SkinDataStructure> knownSkins = new Dictionary<string, SkinDataStructure>();

		/// <summary>
		/// Fills up a structure with information based on the skin filename or resource ID given.
		/// </summary>
		/// <param name="structure">The structure to fill up.</param>
		/// <param name="control">The control the skin will be created for.</param>
		/// <param name="skinPath">The skin path, file name or resource ID.</param>
		public static void GetStructure(ref SkinDataStructure structure, BaseControl control, string skinPath)
		{
			// The key is per thread, so "button.xml" requested on thread 7 is cached as
			// "button.xml7" and a second thread builds and holds its own copy of the bitmaps and
			// fonts.
			string info = GetSkinInfoString(skinPath);

			// The lookup and the build both happen under one lock, so two calls on the same key
			// cannot both miss the cache and add it twice.
			lock (knownSkins)
			{
				if (knownSkins.ContainsKey(info))
				{
					structure = knownSkins[info];
					return;
				}

				// The new structure is only added to the cache at the end of the build, so a skin
				// whose parsing throws is not cached and is read again on the next call.
				GetNewStructure(ref structure, control, skinPath);
			}
		}

		#region Private helper functions

		/// <summary>
		/// Return a key consisting of the skin path and the current thread's Id.
		/// </summary>
		/// <param name="skinPath">Path of the skin.</param>
		/// <returns>The key.</returns>
		private static string GetSkinInfoString(string skinPath)
		{
			// Appending the number directly gives keys such as "skin.xml" + 12 = "skin.xml12".
			return skinPath + Thread.CurrentThread.ManagedThreadId;
		}

		/// <summary>
		/// Assigns a fresh structure through the ref parameter, fills it from the skin XML, and
		/// registers it in knownSkins. The caller must already hold the knownSkins lock.
		/// </summary>
		private static void GetNewStructure(ref SkinDataStructure structure, BaseControl control, string skinPath)
		{
			structure = new SkinDataStructure();
			structure.SkinPath = skinPath;

			LoadSkinXml(control, structure);
			// Only the direct children of the root element are examined. Unrecognised names,
			// comments and text nodes fall through the switch unchanged.
			XmlNode current = structure.XmlData.FirstChild;
			string name;
			while (current != null)
			{
				name = current.Name;
				switch (name)
				{
					// PARSE OPTIONS
					case "Options":
						ParseOptions(control, structure, current);
						break;

					// PARSE TYPE DATA
					case "Type":
						ParseTypeData(control, structure, current);
						break;

					// PARSE GENERAL DATA
					case "General":
						// General data is not parsed here; the node itself is stored for later
						// readers.
						structure.TypeData = current;
						break;
				}
				current = current.NextSibling;
			}

			// Add would throw on a key already present, which the caller's ContainsKey check under
			// the lock prevents.
			knownSkins.Add(GetSkinInfoString(skinPath), structure);
		}

		/// <summary>
		/// Loads the Xml of the skin.
		/// </summary>
		/// <param name="control">The control the skin is loaded for.</param>
		/// <param name="structure">The skin structure.</param>
		private static void LoadSkinXml(BaseControl control, SkinDataStructure structure)
		{
			XmlDocument doc = new XmlDocument();
			// The resource set is looked up in the assembly that defines Skin.Skin, so the
			// SkinPath is first treated as a resource name.
			ResourceManager manager = new ResourceManager("Dranefen.SkinRes", typeof(Skin.Skin).Assembly);

			try
			{
				// If the resource lookup or the XML parse fails, the catch below treats SkinPath
				// as a file instead.
				doc.LoadXml(manager.GetString(structure.SkinPath));
			}
			catch
			{
				FileInfo info = new FileInfo(structure.SkinPath);
				bool design = control.IsDesignMode;
				// Design mode counts as true if the control, its parent's site or its form's site
				// reports it, because a control placed on a designer surface may not see design
				// mode itself.
				if (control.Parent != null && control.Parent.Site != null && control.Parent.Site.DesignMode)
					design = true;
				Form form = control.FindForm();
				if (form != null && form.Site != null && form.Site.DesignMode)
					design = true;
				// In the designer the path is loaded exactly as given; at run time only the file
				// name part is kept.
				if (design == true)
				{
					doc.Load(structure.SkinPath);
				}
				else
				{
					DirectoryInfo executingAssemblyPath = new DirectoryInfo(Assembly.GetExecutingAssembly().Location);
					// At run time skins are looked up in a Skins folder next to the executing
					// assembly. For example, "C:\App\Dranefen.dll" with "x.xml" gives
					// "C:\App\Skins\x.xml".
					string path = executingAssemblyPath.Parent.FullName + "\\Skins\\" + info.Name;
					doc.Load(path);
				}
			}

			// The root element is the data node, whether or not an XML declaration comes first.
			XmlNode current = doc.DocumentElement;

			// Later parsing starts from XmlData.FirstChild, so the skin's sections must be direct
			// children of the root element.
			structure.XmlData = current;
		}

		/// <summary>
		/// Parse the options part of the xml file.
		/// </summary>
		/// <param name="structure">The skin structure.</param>
		/// <param name="current">The current XmlNode object.</param>
		private static void ParseOptions(BaseControl control, SkinDataStructure structure, XmlNode current)
		{
			// Each known option overwrites one field. Options that are absent leave the
			// structure's initial values in place, and a repeated option keeps the last value.
			XmlNode subNode = current.FirstChild;
			while (subNode != null)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "MinSize":
						structure.DefaultSize = Conversions.ParseSize(subNode.InnerText);
						break;
					case "UseBaseColor":
						// The comparison is exact and case-sensitive: "True" or "yes" count as
						// false. The same holds for ShowEffects and AlwaysOn below.
						structure.UseBaseColor = subNode.InnerText == "true";
						break;
					case "BackColor":
						structure.DefaultBackColor = Conversions.ParseColor(subNode.InnerText);
						break;
					case "ShowEffects":
						if (subNode.InnerText == "true")
							structure.DefaultShowEffects = ExpandedBoolean.True;
						else
							structure.DefaultShowEffects = ExpandedBoolean.False;
						break;
					case "VerticalWrap":
						TranslateWrapMode(ref structure.VerticalWrap, subNode.InnerText);
						break;
					case "HorizontalWrap":
						TranslateWrapMode(ref structure.HorizontalWrap, subNode.InnerText);
						break;
					case "CenterWrap":
						TranslateWrapMode(ref structure.CenterWrap, subNode.InnerText);
						break;
					case "BaseColor":
						structure.DefaultBaseColor = Conversions.ParseColor(subNode.InnerText);
						break;

					// Fade per time
					case "EffectFPS":
						// Byte.Parse throws on values outside 0 to 255 or on non-numeric text,
						// which aborts the whole skin build.
						structure.EffectFPS = Byte.Parse(subNode.InnerText);
						break;
					case "ActiveTime":
						TranslateFadeTime(ref structure.ActiveTime, subNode);
						break;
					case "HoverTime":
						TranslateFadeTime(ref structure.HoverTime, subNode);
						break;
					case "FocusTime":
						TranslateFadeTime(ref structure.FocusTime, subNode);
						break;
					case "TextAlign":
						// Enum.Parse is case-sensitive here and throws on a name that is not a
						// ContentAlignment member, such as "Middle".
						structure.DefaultTextAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), subNode.InnerText);
						break;
					case "AlwaysOn":
						if (subNode.InnerText == "true")
							structure.DefaultNormalAlwaysOn = ExpandedBoolean.True;
						else
							structure.DefaultNormalAlwaysOn = ExpandedBoolean.False;
						break;
					case "FontInfo":
						// The font family defaults to the control's own font when FontInfo gives
						// none.
						TranslateFontInfo(control, subNode, ref structure.DefaultFont, ref structure.DefaultForeColor);
						break;
					case "ShadowInfo":
						TranslateShadowInfo(subNode, structure);
						break;
				}

				subNode = subNode.NextSibling;
			}
		}

		/// <summary>
		/// Parse the Type part of the xml file.
		/// </summary>
		/// <param name="structure">The skin structure.</param>
		/// <param name="current">The current XmlNode object.</param>
		private static void ParseTypeData(BaseControl control, SkinDataStructure structure, XmlNode current)
		{
			// Order matters inside Type: Images cuts pieces from SkinBitmap at ImageCoords, so
			// ImageFileName and NCCoords must appear before Images.
			XmlNode subNode = current.FirstChild;
			while (subNode != null)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "ImageFileName":
						// The image name is resolved the same way as the skin: embedded resource
						// first, then file.
						LoadSkinBitmap(control, subNode.InnerText, structure);
						break;
					case "NCCoords":
						ParseNCCoords(structure, subNode);
						break;
					case "Images":
						ParseImages(structure, subNode);
						break;
				}
				subNode = subNode.NextSibling;
			}
		}

		/// <summary>
		/// Sets SkinBitmap from the resource named by path. If that lookup throws, it loads a file
		/// instead, choosing the folder by design mode as LoadSkinXml does.
		/// </summary>
		private static void LoadSkinBitmap(BaseControl control, string path, SkinDataStructure structure)
		{
			Bitmap image = null;
			
			ResourceManager manager = new ResourceManager("Dranefen.SkinRes", typeof(Skin.Skin).Assembly);

			try
			{
				// The "as" cast yields null, without throwing, if the resource exists but is not a
				// Bitmap.
				image = manager.GetObject(path) as Bitmap;
			}
			catch
			{
				DirectoryInfo dirSkin = new DirectoryInfo(structure.SkinPath);
				FileInfo info = new FileInfo(path);
				string currentDir = string.Empty;
				
				// If the Name and FullName property are different 
				// (differ only if path contains directory information)
				if (info.Name != info.FullName)
				{
					currentDir += dirSkin.Parent.FullName + "\\";
				}
				else // Assume the image is in the same folder as the skin
					currentDir += info.Directory + "\\";

				// Design-mode detection repeats the three checks from LoadSkinXml.
				bool design = control.IsDesignMode;
				
				if (control.Parent != null && control.Parent.Site != null && control.Parent.Site.DesignMode)
					design = true;
				
				Form form = control.FindForm();

				if (form != null && form.Site != null && form.Site.DesignMode)
					design = true;

				if (design == true)
					image = new Bitmap(currentDir + info.Name);
				else
				{
					// At run time the image is read from the Skins folder next to the executing
					// assembly, using only the file name from path.
					DirectoryInfo executingAssemblyPath = new DirectoryInfo(Assembly.GetExecutingAssembly().Location);
					image = new Bitmap(executingAssemblyPath.Parent.FullName + "\\Skins\\" + info.Name);
				}
			}

			structure.SkinBitmap = image;
		}

		/// <summary>
		/// Builds the nine-slice rectangles either from an outer and inner rectangle or from nine
		/// explicit rectangles, then stores them as ImageCoords.
		/// </summary>
		private static void ParseNCCoords(SkinDataStructure structure, XmlNode current)
		{
			ImageCoords coords = new ImageCoords();
			Rectangle outer = new Rectangle();
			Rectangle inner = new Rectangle();
			bool calculateFromRects = false;

			// Loop the attributes to see whether the NC area is removed or calculated
			foreach (XmlAttribute attr in current.Attributes)
			{
				// Only attribute values are tested, not names: any attribute equal to "remove"
				// turns off the non-client pieces, and any equal to "true" selects calculation
				// from OuterRect and InnerRect.
				string attrValue = attr.Value;
				switch (attrValue)
				{
					case "remove":
						structure.HasNCArea = false;
						break;
					case "true":
						calculateFromRects = true;
						break;
				}
			}

			XmlNode subNode = current.FirstChild;

			// A missing OuterRect or InnerRect stays an empty Rectangle, so the margins below are
			// computed against zero.
			if (calculateFromRects)
			{
				while (subNode != null)
				{
					switch (subNode.Name)
					{
						case "OuterRect":
							outer = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "InnerRect":
							inner = Conversions.ParseRectangle(subNode.InnerText);
							break;
					}
					subNode = subNode.NextSibling;
				}

				// Margins are the gaps between the two rectangles. With outer (0,0,30,20) and
				// inner (5,4,20,12): left = 5, right = 30 - 25 = 5, top = 4, bottom = 20 - 16 = 4.
				int left = inner.X - outer.X;
				int right = outer.X + outer.Width - (inner.X + inner.Width);
				int top = inner.Y - outer.Y;
				int bottom = outer.Y + outer.Height - (inner.Y + inner.Height);

				coords.TopLeft = new Rectangle(outer.X, outer.Y, left, top);
				coords.Top = new Rectangle(outer.X + left, outer.Y, inner.Width, top);
				// With the example above, TopRight becomes (25,0,5,4) and BottomLeft (0,16,5,4).
				// The inner rectangle itself becomes Center.
				coords.TopRight = new Rectangle(inner.X + inner.Width, outer.Y, right, top);
				coords.Left = new Rectangle(outer.X, inner.Y, left, inner.Height);
				coords.Center = inner;
				coords.Right = new Rectangle(inner.X + inner.Width, inner.Y, right, inner.Height);
				coords.BottomLeft = new Rectangle(outer.X, inner.Y + inner.Height, left, bottom);
				coords.Bottom = new Rectangle(outer.X + left, inner.Y + inner.Height, inner.Width, bottom);
				coords.BottomRight = new Rectangle(inner.X + inner.Width, inner.Y + inner.Height, right, bottom);
			}
			else
			{
				// In the explicit form, any of the nine names left out stays an empty Rectangle.
				while (subNode != null)
				{
					switch (subNode.Name)
					{
						case "TopLeft":
							coords.TopLeft = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "Top":
							coords.Top = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "TopRight":
							coords.TopRight = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "Left":
							coords.Left = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "Center":
							coords.Center = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "Right":
							coords.Right = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "BottomLeft":
							coords.BottomLeft = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "Bottom":
							coords.Bottom = Conversions.ParseRectangle(subNode.InnerText);
							break;
						case "BottomRight":
							coords.BottomRight = Conversions.ParseRectangle(subNode.InnerText);
							break;
					}
					subNode = subNode.NextSibling;
				}
			}

			// ImageCoords stays null if NCCoords never appears, and ParseImagePiece would then
			// fail when it reads it.
			structure.ImageCoords = coords;
		}

		/// <summary>
		/// Each state element's text is a point giving where that state's copy of the nine-slice
		/// layout begins in SkinBitmap.
		/// </summary>
		private static void ParseImages(SkinDataStructure structure, XmlNode current)
		{
			XmlNode subNode = current.FirstChild;
			while (subNode != null)
			{
				string name = subNode.Name;
				switch (name)
				{
					// Base
					case "Base":
						ParseImagePiece(structure, subNode, structure.Base);
						break;
					case "Normal":
						ParseImagePiece(structure, subNode, structure.Normal);
						break;
					// Only Active, Hover and Focus record that they exist; Base, Normal, Disabled
					// and Pushed set no flag.
					case "Active":
						ParseImagePiece(structure, subNode, structure.Active);
						structure.ActiveAvailable = true;
						break;
					case "Hover":
						ParseImagePiece(structure, subNode, structure.Hover);
						structure.HoverAvailable = true;
						break;
					case "Focus":
						ParseImagePiece(structure, subNode, structure.Focus);
						structure.FocusAvailable = true;
						break;
					case "Disabled":
						ParseImagePiece(structure, subNode, structure.Disabled);
						break;
					case "Pushed":
						ParseImagePiece(structure, subNode, structure.Pushed);
						break;
				}

				subNode = subNode.NextSibling;
			}
		}

		/// <summary>
		/// Cuts each piece for one state by shifting the shared coordinates by the state's start
		/// point.
		/// </summary>
		private static void ParseImagePiece(SkinDataStructure structure, XmlNode current, ImagesStructure pStruct)
		{
			Point start = Conversions.ParsePoint(current.InnerText);

			// When NCCoords had "remove", only the Center piece is cut and the eight border pieces
			// stay unset.
			if (structure.HasNCArea)
			{
				pStruct.TopLeft = CutImage(structure.SkinBitmap, structure.ImageCoords.TopLeft, start);
				pStruct.Top = CutImage(structure.SkinBitmap, structure.ImageCoords.Top, start);
				pStruct.TopRight = CutImage(structure.SkinBitmap, structure.ImageCoords.TopRight, start);
				pStruct.Left = CutImage(structure.SkinBitmap, structure.ImageCoords.Left, start);
				pStruct.Right = CutImage(structure.SkinBitmap, structure.ImageCoords.Right, start);
				pStruct.BottomLeft = CutImage(structure.SkinBitmap, structure.ImageCoords.BottomLeft, start);
				pStruct.Bottom = CutImage(structure.SkinBitmap, structure.ImageCoords.Bottom, start);
				pStruct.BottomRight = CutImage(structure.SkinBitmap, structure.ImageCoords.BottomRight, start);
			}

			pStruct.Center = CutImage(structure.SkinBitmap, structure.ImageCoords.Center, start);
		}

		/// <summary>
		/// Copies the area of source, offset by start, into a new premultiplied 32-bit bitmap of
		/// the area's size. For example, Center (5,4,20,12) with start (0,20) copies source pixels
		/// (5,24,20,12).
		/// </summary>
		internal static Bitmap CutImage(Bitmap source, Rectangle area, Point start)
		{
			try
			{
				area.X += start.X;
				area.Y += start.Y;

				// Bitmap throws for a zero or negative width or height, so an empty piece
				// rectangle ends in the catch and yields null.
				Bitmap bmp = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppPArgb);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.DrawImage(source, new Rectangle(new Point(), area.Size), area, GraphicsUnit.Pixel);
				}
				return bmp;
			}
			catch
			{
				// Any failure, including a null source, gives null rather than an exception, so
				// callers must allow for missing pieces.
				return null;
			}
		}

		/// <summary>
		/// Translate what the texture wrap texture should be.
		/// </summary>
		/// <param name="wrapMode">The TextureWrapMode object to fill up.</param>
		/// <param name="value">The wrap mode text to translate.</param>
		internal static void TranslateWrapMode(ref TextureWrapMode wrapMode, string value)
		{
			// The match is exact and case-sensitive; any other text, including empty text, gives
			// Stretch.
			switch (value)
			{
				case "Tile":
					wrapMode = TextureWrapMode.Tile;
					break;
				case "None":
					wrapMode = TextureWrapMode.None;
					break;
				default:
					wrapMode = TextureWrapMode.Stretch;
					break;
			}
		}

		/// <summary>
		/// Translate the active/hover fade time XmlNode object.
		/// </summary>
		/// <param name="fadeTime">The FadeTime object to fill up.</param>
		/// <param name="current">The XmlNode object to translate.</param>
		private static void TranslateFadeTime(ref FadeTime fadeTime, XmlNode current)
		{
			// Only In and Out are read, both as milliseconds-style integers. A missing child keeps
			// the value already in fadeTime, and Int32.Parse throws on non-numeric text.
			XmlNode subNode = current.FirstChild;
			while (subNode != null)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "In":
						fadeTime.In = Int32.Parse(subNode.InnerText);
						break;
					case "Out":
						fadeTime.Out = Int32.Parse(subNode.InnerText);
						break;
				}

				subNode = subNode.NextSibling;
			}
		}

		/// <summary>
		/// Maps the row of a ContentAlignment to LineAlignment and the column to Alignment:
		/// Top/Middle/Bottom and Left/Center/Right become Near/Center/Far.
		/// </summary>
		internal static void TranslateAlignment(ContentAlignment align, StringFormat textFormat)
		{
			// A value matching none of the nine cases leaves textFormat unchanged.
			switch (align)
			{
				case ContentAlignment.TopLeft:
					textFormat.LineAlignment = StringAlignment.Near;
					textFormat.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.TopCenter:
					textFormat.LineAlignment = StringAlignment.Near;
					textFormat.Alignment = StringAlignment.Center;
					break;
				case ContentAlignment.TopRight:
					textFormat.LineAlignment = StringAlignment.Near;
					textFormat.Alignment = StringAlignment.Far;
					break;
				case ContentAlignment.MiddleLeft:
					textFormat.LineAlignment = StringAlignment.Center;
					textFormat.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.MiddleCenter:
					textFormat.LineAlignment = StringAlignment.Center;
					textFormat.Alignment = StringAlignment.Center;
					break;
				case ContentAlignment.MiddleRight:
					textFormat.LineAlignment = StringAlignment.Center;
					textFormat.Alignment = StringAlignment.Far;
					break;
				case ContentAlignment.BottomLeft:
					textFormat.LineAlignment = StringAlignment.Far;
					textFormat.Alignment = StringAlignment.Near;
					break;
				case ContentAlignment.BottomCenter:
					textFormat.LineAlignment = StringAlignment.Far;
					textFormat.Alignment = StringAlignment.Center;
					break;
				case ContentAlignment.BottomRight:
					textFormat.LineAlignment = StringAlignment.Far;
					textFormat.Alignment = StringAlignment.Far;
					break;
			}
		}

		/// <summary>
		/// Translate the font parameters.
		/// </summary>
		/// <param name="control">The control to translate the parameters for.</param>
		/// <param name="node">The XmlElement object.</param>
		/// <param name="font">The font.</param>
		/// <param name="color">The foreground color.</param>
		internal static void TranslateFontInfo(BaseControl control, XmlNode node, ref Font font, ref Color color)
		{
			// Starting values: regular style, the control's font family and 10 points. Each style
			// element adds its flag only when its text is exactly "true".
			FontStyle style = FontStyle.Regular;
			FontFamily fontFamily = control.Font.FontFamily;
			float fontSize = 10f;
			
			XmlNode subNode = node.FirstChild;

			while (subNode != null)
			{
				switch (subNode.Name)
				{
					case "Bold":
						if (subNode.InnerText == "true")
							style |= FontStyle.Bold;
						break;
					case "Italic":
						if (subNode.InnerText == "true")
							style |= FontStyle.Italic;
						break;
					case "Strikeout":
						if (subNode.InnerText == "true")
							style |= FontStyle.Strikeout;
						break;
					case "Underline":
						if (subNode.InnerText == "true")
							style |= FontStyle.Underline;
						break;
					case "FontFamily":
						try // let's see if the font exists
						{
							// The FontFamily constructor throws for a family that is not
							// installed, which the catch turns into the generic sans-serif family.
							fontFamily = new FontFamily(subNode.InnerText);
						}
						catch // use Sans Serif if it doesn't
						{
							fontFamily = new FontFamily(GenericFontFamilies.SansSerif);
						}
						break;
					case "FontSize":
						// The size is read with the invariant culture, so a decimal point is
						// understood under every locale.
						fontSize = float.Parse(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "Color":
						color = Conversions.ParseColor(subNode.InnerText);
						break;
				}
				subNode = subNode.NextSibling;
			}

			// A new Font is always assigned, even when the node has no children. The color is only
			// written when a Color element is present.
			font = new Font(fontFamily, fontSize, style);
		}

		/// <summary>
		/// Translate the shadow parameters.
		/// </summary>
		/// <param name="current">The XmlNode object.</param>
		/// <param name="structure">The skin structure.</param>
		private static void TranslateShadowInfo(XmlNode current, SkinDataStructure structure)
		{
			// Fills the shadow defaults; absent elements keep the structure's initial offset and
			// color.
			XmlNode subNode = current.FirstChild;

			while (subNode != null)
			{
				switch (subNode.Name)
				{
					case "Enabled":
						// As elsewhere, only the exact text "true" enables the shadow; anything
						// else sets it explicitly to false.
						if (subNode.InnerText == "true")
							structure.DefaultShadowEnabled = ExpandedBoolean.True;
						else
							structure.DefaultShadowEnabled = ExpandedBoolean.False;
						break;
					case "Offset":
						structure.DefaultShadowOffset = Conversions.ParsePoint(subNode.InnerText);
						break;
					case "Color":
						structure.DefaultShadowColor = Conversions.ParseColor(subNode.InnerText);
						break;
				}
				subNode = subNode.NextSibling;
			}
		}
		#endregion
	}
	#endregion
}
