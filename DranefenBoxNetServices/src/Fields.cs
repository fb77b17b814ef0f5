namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Stand-in for the obfuscator's table of hidden strings, which are not part of the project:
	/// it decodes nothing, and each field holds a neutral placeholder made from its id alone.
	/// </summary>
	internal static class Fields
	{
		internal static class ______3
		{
			internal static readonly string ______6 = "#" + 6;
			internal static readonly string ______133 = "#" + 133;
			internal static readonly string ______137 = "#" + 137;
			internal static readonly string ______413 = "#" + 413;
		}
	}
}
