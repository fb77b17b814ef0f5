using System;

namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// descr
	/// </summary>
	[Serializable]
	public enum StaisticsResponseStatus
	{
		/// <summary>
		/// Неизвестно (ошибка)
		/// </summary>
		[System.Xml.Serialization.XmlEnum("unknown")]
		Unknown,

		/// <summary>
		/// ОК проход
		/// </summary>
		[System.Xml.Serialization.XmlEnum("ok")]
		OK,

		/// <summary>
		/// Ошибочный ответ
		/// </summary>
		[System.Xml.Serialization.XmlEnum("failed")]
		Failed
	}
}
