/// <summary>
/// Stand-in for the obfuscator's checksum that StringResolver mixes into its key. It computes
/// nothing: the hidden strings are not decoded in this project.
/// </summary>
internal static class Checksum
{
    internal static long cr()
    {
        return 0;
    }
}
