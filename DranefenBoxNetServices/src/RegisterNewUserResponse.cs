using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Response from 'register new user' method.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class RegisterNewUserResponse : ResponseBase
	{
		/// <summary>
		/// Newly registered user authentication token.
		/// </summary>
		[XmlElement("auth_token", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string		AuthToken;

		/// <summary>
		/// Newly registered user information.
		/// </summary>
		[XmlElement("user", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SoapUser		User;
	}
}
