namespace Dranefen.Update
{
	/// <summary>
	/// Specifies the way to handle update errors.
	/// </summary>
	public enum UpdateErrorHandlingMode
	{
		/// <summary>
		/// Ignore the error and continue.
		/// </summary>
		Ignore,
		
		/// <summary>
		/// Retry executing the errant command.
		/// </summary>
		Retry,
		
		/// <summary>
		/// Cancel the update operation, placing it back
		/// in the cache.
		/// </summary>
		Cancel,
	}
}
