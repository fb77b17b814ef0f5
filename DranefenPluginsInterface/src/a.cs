namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// Stand-in for the obfuscator's string table, whose strings are not part of the project: it
	/// decodes nothing and gives back a neutral placeholder made from the id alone. The code uses
	/// some of these strings as XML element names, so the placeholder is a valid XML name.
	/// </summary>
	internal static class a
	{
		internal static string ag(int id)
		{
			return "_" + id;
		}
	}
}
