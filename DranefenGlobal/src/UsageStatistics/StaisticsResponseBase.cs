using System;
using System.Xml;

namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// descr
	/// </summary>
	[Serializable]
	public class StaisticsResponseBase
	{
		/// <summary>
		/// Ошибка
		/// </summary>
		[System.Xml.Serialization.XmlElement("error", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public StaisticsResponseError Error;

		/// <summary>
		/// Статус
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("status", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public StaisticsResponseStatus Status;

		/// <summary>
		/// Все вложенные элементы
		/// </summary>
		[NonSerialized]
		[System.Xml.Serialization.XmlAnyElement]
		public XmlElement[] AllElements;
	}
}
