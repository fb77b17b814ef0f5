namespace Dranefen.General
    {
    /// <summary>
    /// Key material of the RJ256 helper in <see cref="Cryptography"/>: 32 ASCII characters each
    /// (the original resource values are not part of the project).
    /// </summary>
    internal static class Strings
        {
        internal const string Key = "00000000000000000000000000000000";

        internal const string IV = "00000000000000000000000000000000";
        }
    }
