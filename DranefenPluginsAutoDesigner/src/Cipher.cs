/// <summary>
/// Stand-in for the obfuscator's cipher that StringResolver runs over each entry. It decrypts
/// nothing and hands the bytes back as they are: the hidden strings are not decoded in this
/// project.
/// </summary>
internal static class Cipher
{
    internal static byte[] af(byte[] key, byte[] data)
    {
        return data;
    }
}
