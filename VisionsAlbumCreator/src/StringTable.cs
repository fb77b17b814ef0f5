/// <summary>
/// Stand-in for the obfuscator's hidden-string decoder: the hidden strings are not part of the
/// project, so each id gives a neutral placeholder made from the id alone, the same every time:
/// its digits.
/// </summary>
internal static class StringTable
{
	public static string Get(int id)
	{
		return System.Math.Abs((long)id).ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string GetString(int id)
	{
		return Get(id);
	}

	public static string bha(int id)
	{
		return Get(id);
	}
}
