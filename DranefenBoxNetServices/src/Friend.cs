using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Contains detailed informormation about a friend.
	/// </summary>
	[Serializable]
	public class Friend
	{
		/// <summary>
		/// Login name from box.net
		/// </summary>
		[XmlElement("name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Name;
		/// <summary>
		/// Email of the friend.
		/// </summary>
		[XmlElement("email", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Email;
		/// <summary>
		/// Specifies if friend is accepted or not.
		/// </summary>
		[XmlElement("accepted", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		Accepted;
		/// <summary>
		/// Friend avatar url.
		/// </summary>
		[XmlElement("avatar_url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	AvatarUrl;
		/// <summary>
		/// List of boxes this friend shares.
		/// </summary>
		[XmlArray("boxes")]
		[XmlArrayItem("box")]
		public Box[]	Boxes = null;
		/// <summary>
		/// List of subscriptions this friend is subscribed for.
		/// </summary>
		[XmlArray("subscriptions")]
		[XmlArrayItem("subscription")]
		public Subscription[]	Subscription = null;
	}
}
