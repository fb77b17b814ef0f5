/*
 * Extends cached folder data with an expanded flag and three optional album bitmaps, stored as XML
 * elements after the base fields. Modified compares the current expanded flag against the value
 * last read, so toggling it back undoes the change.
 */
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.GUI
{
	public sealed class ExtendedFolderData : FolderData, IXmlSerializable
	{
		/// <summary>
		/// Snapshot of IsExpanded as read by ReadXml; both start false for new instances, so a
		/// fresh folder reports unmodified here.
		/// </summary>
		private bool createAlbum;

		private bool isExpanded;

		public ExtendedFolderData()
		{
		}

		public ExtendedFolderData(string path, string[] patterns) : base(path, patterns)
		{
		}

		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				// Does not mark the folder modified; the Modified getter detects the change by
				// comparing against createAlbum.
				if (isExpanded != value)
				{
					isExpanded = value;
				}
			}
		}

		public override bool Modified
		{
			get
			{
				if (base.Modified)
				{
					return true;
				}
				// Example: loaded with IsExpanded True, then set to false gives true here; setting
				// it back to true gives false again.
				return createAlbum != isExpanded;
			}
		}

		private Bitmap smallImage;

		private Bitmap mediumImage;

		private Bitmap largeImage;

		public Bitmap SmallImage
		{
			get
			{
				return smallImage;
			}
			set
			{
				if (smallImage != value)
				{
					Modified = true;
				}
				smallImage = value;
			}
		}

		public Bitmap MediumImage
		{
			get
			{
				return mediumImage;
			}
			set
			{
				if (mediumImage != value)
				{
					Modified = true;
				}
				mediumImage = value;
			}
		}

		public Bitmap LargeImage
		{
			get
			{
				return largeImage;
			}
			set
			{
				if (largeImage != value)
				{
					Modified = true;
				}
				largeImage = value;
			}
		}

		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads elements in the exact order WriteXml writes them, after the base fields; a
		/// different order or a missing element makes ReadElementString fail.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			string data = string.Empty;
			string text = reader.ReadElementString("IsExpanded");
			// Sets both fields, so a just-loaded folder counts as unmodified for the expanded
			// flag.
			this.createAlbum = (isExpanded = bool.Parse(text));
			data = reader.ReadElementString("SmallAlbumImage");
			// An empty element is how WriteXml records a missing image.
			if (string.IsNullOrEmpty(data))
			{
				smallImage = null;
			}
			else
			{
				smallImage = Base64Encoding.FromBase64<Bitmap>(data);
			}
			data = reader.ReadElementString("MediumAlbumImage");
			if (string.IsNullOrEmpty(data))
			{
				mediumImage = null;
			}
			else
			{
				mediumImage = Base64Encoding.FromBase64<Bitmap>(data);
			}
			data = reader.ReadElementString("LargeAlbumImage");
			if (string.IsNullOrEmpty(data))
			{
				largeImage = null;
			}
			else
			{
				largeImage = Base64Encoding.FromBase64<Bitmap>(data);
			}
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			// Each image element is always written, empty when the image is null, so ReadXml
			// always finds all three.
			writer.WriteElementString("IsExpanded", isExpanded.ToString());
			if (smallImage != null)
			{
				writer.WriteElementString("SmallAlbumImage", Base64Encoding.ToBase64(smallImage));
			}
			else
			{
				writer.WriteElementString("SmallAlbumImage", string.Empty);
			}
			if (mediumImage != null)
			{
				writer.WriteElementString("MediumAlbumImage", Base64Encoding.ToBase64(mediumImage));
			}
			else
			{
				writer.WriteElementString("MediumAlbumImage", string.Empty);
			}
			if (largeImage != null)
			{
				writer.WriteElementString("LargeAlbumImage", Base64Encoding.ToBase64(largeImage));
			}
			else
			{
				writer.WriteElementString("LargeAlbumImage", string.Empty);
			}
		}
	}
}
