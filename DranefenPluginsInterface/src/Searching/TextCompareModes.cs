namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// How SearchParameters.StringsMatch compares a text with the searched text.
	/// </summary>
	public enum TextCompareModes
	{
		Equals,
		Contains
	}
}
