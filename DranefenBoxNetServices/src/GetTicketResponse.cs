using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Response for 'get_ticket' method with a ticket value for later
	/// authentication.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class GetTicketResponse : ResponseBase
	{
		/// <summary>
		/// Authentication ticket value.
		/// </summary>
		[XmlElement("ticket", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Ticket;
	}
}
