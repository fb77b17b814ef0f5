namespace Dranefen.GUI
{
	/// <summary>
	/// Stand-in for the obfuscator's hidden-string decoder: the hidden strings are not part of
	/// the project, so each id gives a neutral placeholder made from the id alone.
	/// </summary>
	internal static class r
	{
		internal static string fs(int id)
		{
			return "#" + id;
		}
	}
}
