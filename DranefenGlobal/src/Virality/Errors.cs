namespace Dranefen.Global.Virality
{
	/// <summary>
	/// The codes of the errors the message generator reports on the client side.
	/// </summary>
	public enum Errors
	{
		/// <summary>
		/// Another request is still running.
		/// </summary>
		AnotherRequestExists = 1,

		/// <summary>
		/// No sender name was given.
		/// </summary>
		InvalidMessageGeneratorClientName,

		/// <summary>
		/// The service could not be reached or gave no valid answer.
		/// </summary>
		ConnectionError
	}
}
