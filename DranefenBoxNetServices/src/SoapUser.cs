using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// User info structure. Describes user details, emails, quotas.
	/// </summary>
	[Serializable]
	public class SoapUser
	{
		/// <summary>
		/// Login name for box.net.
		/// </summary>
		[XmlElement("login", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Login;
		/// <summary>
		/// User email.
		/// </summary>
		[XmlElement("email", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Email;
		/// <summary>
		/// User id for access.
		/// </summary>
		[XmlElement("access_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		AccessId;
		/// <summary>
		/// Unique use identification.
		/// </summary>
		[XmlElement("user_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		UserId;
		/// <summary>
		/// Available space on box.net for this user.
		/// </summary>
		[XmlElement("space_amount", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long		SpaceAmount;
		/// <summary>
		/// Used space on box.net for this user.
		/// </summary>
		[XmlElement("space_used", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long		SpaceUsed;
	}
}
