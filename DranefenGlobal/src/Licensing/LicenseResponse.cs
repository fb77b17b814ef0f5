using System;
using System.Xml.Serialization;


namespace Dranefen.Global.Licensing
{
	/// <summary>
	/// descr
	/// </summary>
	[XmlRootAttribute("licenseresponse")]
	public class LicenseResponse
	{
		/// <summary>
		/// valid
		/// </summary>
		[XmlElement("valid")]
		public bool Valid;

		/// <summary>
		/// exception
		/// </summary>
		[XmlElement("exception")]
		public string Exception;
	}
}
