using System;

namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// descr
	/// </summary>
	[Serializable]
	public class StaisticsResponseError
	{
		/// <summary>
		/// Код ошибки
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("code", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Code;

		/// <summary>
		/// Сообщение об ошибке
		/// </summary>
		[System.Xml.Serialization.XmlElement("message", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Message;

		/// <summary>
		/// Id данных
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("data_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int DataId;
	}
}
