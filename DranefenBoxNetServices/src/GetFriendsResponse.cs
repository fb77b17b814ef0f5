using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Result for 'get_friends' request.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class GetFriendsResponse : ResponseBase
	{
		/// <summary>
		/// Structure for readign friends array.
		/// </summary>
		[XmlElement("friends", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FriendsContainer	FriendsContainer;
	}
}
