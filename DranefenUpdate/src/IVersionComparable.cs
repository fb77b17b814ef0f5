namespace Dranefen.Update
{
	/// <summary>
	/// Workaround, all version objects are not serializable, so we use 
	/// a generic interface that can be used for these objects.
	/// </summary>
	public interface IVersionComparable
	{
		string Type { get; }
		string Id { get; }
		/// <summary>
		/// Returns zero when both objects represent the same version; throws when the other object
		/// is of a different kind.
		/// </summary>
		int CompareVersionTo(IVersionComparable versionObject);
	}
}
