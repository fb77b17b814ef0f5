namespace Dranefen.Imaging
{
    /// <summary>
    /// Text encoding of an Exif string value.
    /// </summary>
    public enum EncodingType
    {
        Default,
        ASCII,
        UTF8,
        Unicode
    }
}
