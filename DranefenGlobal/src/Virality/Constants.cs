namespace Dranefen.Global.Virality
{
	/// <summary>
	/// The names of the fields posted to the recommendation service.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The field that carries the request XML.
		/// </summary>
		public const string FIELD_REQUEST = "request";

		/// <summary>
		/// The field that carries the random salt of the checksum.
		/// </summary>
		public const string FIELD_SALT = "salt";

		/// <summary>
		/// The field that carries the checksum made from the salt.
		/// </summary>
		public const string FIELD_CHECKSUM = "checksum";
	}
}
