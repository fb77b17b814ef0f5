/*
 * Deserialization target for an XML "response" root element with no namespace, exposing its
 * "files" child as FilesContainer.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	[Serializable]
	[XmlRoot("response", Namespace="", IsNullable = false)]
	public class UploadedFilesResponse : ResponseBase
	{
		[XmlElement("files", Form= System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public UploadedFiles FilesContainer;
	}
}
