namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// Список ошибок для статистики
	/// </summary>
	public enum StatisticsResponseErrors
	{
		/// <summary>
		/// Не известная ошибка
		/// </summary>
		Unknown,

		/// <summary>
		/// Ошибка выполнения запроса
		/// </summary>
		QueryExecutionFailed,

		/// <summary>
		/// Неверный код уникальности
		/// </summary>
		InvalidHash,

		/// <summary>
		/// Запрос (или ответ) пустой!
		/// </summary>
		EmptyRequest,

		/// <summary>
		/// Не указан ticket
		/// </summary>
		EmptyTicket,

		/// <summary>
		/// Система неактивна (для настройки)
		/// </summary>
		SystemInactive,

		/// <summary>
		/// Отключение системы на неделю
		/// </summary>
		SuspendedForOneWeek,

		/// <summary>
		/// Отключение системы на месяц
		/// </summary>
		SuspendedForOneMonth,

		/// <summary>
		/// обработанная ненайденная ошибка
		/// </summary>
		Unhandled = 999
	}
}
