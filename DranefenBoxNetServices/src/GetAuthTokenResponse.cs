using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Response for get_auth_token method call.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class GetAuthTokenResponse : ResponseBase
	{
		/// <summary>
		/// User unique authentication token.
		/// </summary>
		[XmlElement("auth_token", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string		AuthToken;

		/// <summary>
		/// Authenticated user details.
		/// </summary>
		[XmlElement("user", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SoapUser		User;
	}
}
