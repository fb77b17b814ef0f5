namespace Dranefen.General
    {
    /// <summary>
    /// Stand-in for the obfuscator's string table, whose strings are not part of the project:
    /// it decodes nothing and gives back a neutral placeholder made from the id alone.
    /// </summary>
    internal static class d
        {
        internal static string bn(int id)
            {
            return "#" + id;
            }
        }
    }
