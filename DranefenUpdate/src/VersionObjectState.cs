namespace Dranefen.Update
{
	/// <summary>
	/// Specifies the state of a version object.
	/// </summary>
	public enum VersionObjectState
	{
		/// <summary>
		/// Object attribute has not been changed.
		/// </summary>
		Unchanged,
		/// <summary>
		/// Object attribute has been deleted.
		/// </summary>
		Deleted,
		/// <summary>
		/// Object attribute has been updated.
		/// </summary>
		Updated,
		/// <summary>
		/// Object attribute has been added.
		/// </summary>
		Added,
	}
}
