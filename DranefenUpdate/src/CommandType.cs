namespace Dranefen.Update
{
	/// <summary>
	/// Specifies whether this command is run pre- or post-update.
	/// </summary>
	public enum CommandType
	{
		/// <summary>
		/// Runs before the update files are applied.
		/// </summary>
		Pre,
		Post,
	}
}
