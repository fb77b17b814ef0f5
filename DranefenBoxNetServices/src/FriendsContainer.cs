using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Container for array of 'Friend' structures.
	/// </summary>
	[Serializable]
	public class FriendsContainer
	{
		/// <summary>
		/// Array of friend structures.
		/// </summary>
		[XmlArray("friends")]
		[XmlArrayItem("friend")]
		public Friend[]	Friends;
	}
}
