namespace Dranefen.PluginServices
{
    /// <summary>
    /// Stand-in for the obfuscator's string reader, whose strings are not part of the project: it
    /// decodes nothing and gives back a neutral placeholder made from the id alone.
    /// </summary>
    internal static class ResourceStringReader
    {
        internal static string ReadString(int id)
        {
            return "#" + id;
        }
    }
}
