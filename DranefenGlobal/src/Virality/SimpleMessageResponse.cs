using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace Dranefen.Global.Virality
{
	#region class SimpleMessageResponse

	/// <summary>
	/// descr
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlRoot("responses", Namespace="", IsNullable=false)]
	public class SimpleMessageResponse : UsageStatistics.StatisticsResult
	{
		#region fields

		/// <summary>
		/// Тема
		/// </summary>
		[System.Xml.Serialization.XmlElement("subject", Namespace="", IsNullable=false)]
		public string Subject;

		/// <summary>
		/// тело
		/// </summary>
		[System.Xml.Serialization.XmlElement("body", Namespace="", IsNullable=false)]
		public string Body;
		#endregion
	}
	#endregion
}
