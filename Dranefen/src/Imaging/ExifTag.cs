/*
 * Describes EXIF tags as XML-serializable records, each with its numeric ID, display title, GDI+
 * property type, edit mode, default, units, optional bit-field sections and the encoding to use. A
 * tag is built from a PropertyItem, or an existing tag loaded from XML is completed from one. Both
 * paths derive the type from the property and pick an edit mode from that type. A section names a
 * bit range inside the tag's value and lists its possible values, each with a raw form and display
 * text.
 */
using System;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace Dranefen.Imaging
{
	[System.SerializableAttribute(), 
		System.Xml.Serialization.XmlRootAttribute("tag", Namespace="", IsNullable=false)]
	public class ExifTag {
		
		[System.Xml.Serialization.XmlElementAttribute("description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;
		
		[System.Xml.Serialization.XmlAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ID;
		
		[System.Xml.Serialization.XmlAttribute("title", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Title;
		
		[System.Xml.Serialization.XmlAttribute("type", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EXIFPropertyTypes Type;
		
		[System.Xml.Serialization.XmlAttribute("edit_mode", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ExifEditModes EditMode;
		
		[System.Xml.Serialization.XmlAttribute("default", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Default;
		
		[System.Xml.Serialization.XmlAttribute("units", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Units;
		
		[System.Xml.Serialization.XmlElementAttribute("section", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ExifTagSection[] Sections;
		
		[System.Xml.Serialization.XmlAttribute("encode_as", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EncodingType EncodeAs = EncodingType.UTF8;
		
		/// <summary>
		/// Because this is null, comparing a tag to Empty is the same as a null check.
		/// </summary>
		public static readonly ExifTag Empty = null;
		
		public ExifTag() {
		}
		
		/// <summary>
		/// Returns null for a null property. Otherwise every descriptive field is cleared, and the
		/// title is made from the hex ID: for example, Id 271 becomes "10F" passed into
		/// ExifEditor.TextFormat.
		/// </summary>
		public static ExifTag CreateTagFromProperty(PropertyItem property) {

            if (property == null)
            {
                return null;
            }
            
			// Create tag
			var tag = new ExifTag();
			
			// Fill common fields
			tag.Title = String.Format(ExifEditor.TextFormat, property.Id.ToString("X"));
			tag.ID = property.Id;
			tag.Type = ((EXIFPropertyTypes)(property.Type));
			tag.Sections = null;
			tag.Units = null;
			tag.Default = null;
			tag.Description = null;
			
			tag.EncodeAs = EncodingType.ASCII;
			
			// Strings edit as text, both rational kinds as rationals and undefined data as
			// NotDefined. Every other type, including the integer kinds, falls to Number.
			switch (tag.Type) {
                case EXIFPropertyTypes.ExifTypeString:
                    tag.EditMode = ExifEditModes.String;
                    break;
                case EXIFPropertyTypes.ExifTypeUnsignedRational:
                case EXIFPropertyTypes.ExifTypeSignedRational:
                    tag.EditMode = ExifEditModes.Rational;
                    break;
                case EXIFPropertyTypes.ExifTypeUndefined:
                    tag.EditMode = ExifEditModes.NotDefined;
                    break;
                default:
                    tag.EditMode = ExifEditModes.Number;
                    break;
			}
            
			return tag;
		}
		
		/// <summary>
		/// Fills in a tag that may already carry XML-defined metadata. A non-empty title is kept,
		/// and Description, Units and Default are left untouched. The ref parameter is never
		/// reassigned, so the caller's reference does not change.
		/// </summary>
		public static void CompleteTagFromProperty(ref ExifTag tag, PropertyItem property) {

            if (tag == null)
            {
                return;
            }
            
			// Fill common fields
			if (String.IsNullOrEmpty(tag.Title)) {
                tag.Title = String.Format(ExifEditor.TextFormat, property.Id.ToString("X"));
			}
			if (tag.ID!=property.Id) {
				tag.ID = property.Id;
			}
			// Type always follows the actual property, and Sections is cleared, even if the XML
			// definition supplied them.
			tag.Type = ((EXIFPropertyTypes)(property.Type));
			tag.Sections = null;
			
            tag.EncodeAs = EncodingType.ASCII;
			
			// An edit mode set explicitly in the XML wins. Only NotDefined, which is also the
			// value left by deserialization when the attribute is absent, is recomputed from the
			// type.
			if (tag.EditMode == ExifEditModes.NotDefined) {
				switch (tag.Type) {
                    case EXIFPropertyTypes.ExifTypeString:
                        tag.EditMode = ExifEditModes.String;
                        break;
                    case EXIFPropertyTypes.ExifTypeUndefined:
                        tag.EditMode = ExifEditModes.NotDefined;
                        break;
                    case EXIFPropertyTypes.ExifTypeUnsignedRational:
                    case EXIFPropertyTypes.ExifTypeSignedRational:
                        tag.EditMode = ExifEditModes.Rational;
                        break;
                    default:
                        tag.EditMode = ExifEditModes.Number;
                        break;
                }
            }
		}

		public override string ToString() {
			return this.Title;
		}
	}

	[System.SerializableAttribute()]
	public class ExifTagSection {
		
		[System.Xml.Serialization.XmlAttribute("name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Name;
		
		[System.Xml.Serialization.XmlAttribute("mask_start", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int MaskStart;
		
		[System.Xml.Serialization.XmlAttribute("mask_length", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int MaskLength;
		
		[System.Xml.Serialization.XmlElementAttribute("value", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ExifTagValue[] Values;
		
		public override string ToString() {
			return this.Name;
		}
		
		/// <summary>
		/// Builds a mask of MaskLength one-bits starting at bit MaskStart. For example, start 2 and
		/// length 3 give (8 - 1) &lt;&lt; 2 = 28, binary 11100.
		/// </summary>
		public long Mask {
			get {
				return ((((1 << this.MaskLength) - 1) 
							<< this.MaskStart));
			}
		}
	}

	[System.SerializableAttribute()]
	public class ExifTagValue {
		
		/// <summary>
		/// Raw is kept as the string from the XML attribute, and Value is the element text that
		/// ToString shows.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("raw", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Raw;
		
		[System.Xml.Serialization.XmlTextAttribute()]
		public string Value;
		
		public override string ToString() {
			return this.Value;
		}
	}
}
