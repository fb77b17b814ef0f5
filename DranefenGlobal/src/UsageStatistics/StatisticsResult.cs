using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// descr
	/// </summary>
	[Serializable()]
	[XmlRoot("responses", Namespace = "", IsNullable = false)]
	public class StatisticsResult
	{
		/// <summary>
		/// Все ответы
		/// </summary>
		[XmlElement("response", Namespace = "", IsNullable = false)]
		public StaisticsResponseBase[] Responses;

		/// <summary>
		/// Тикет к бд
		/// </summary>
		[XmlAttribute("ticket", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Ticket;
	}
}
