/*
 * Maps each unqualified "file" XML element to one entry of the Files array.
 */
using System; 
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	[Serializable]
	public class UploadedFiles
	{
		[XmlElement("file", Form= System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public UploadedFile[] Files;
	}
}
