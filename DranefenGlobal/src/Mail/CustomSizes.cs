namespace Dranefen.Global.Mail
{
	/// <summary>
	/// Enumeration of size types
	/// </summary>
	public enum CustomSizes : int
	{
		/// <summary>
		/// sz_custom, //no support - undefined
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// = sz_original,
		/// </summary>
		Original = 1,

		/// <summary>
		/// = sz_s400,
		/// </summary>
		Small = 2,

		/// <summary>
		/// = sz_w602,
		/// </summary>
		Medium = 3,

		/// <summary>
		/// = sz_w840
		/// </summary>
		Large = 4

		//others:
		//no support - 240, 80, 50p, 50r
		//maxsize sz_maxsize, -- no good!
	}
}
