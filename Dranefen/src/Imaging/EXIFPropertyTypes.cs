namespace Dranefen.Imaging
{
    /// <summary>
    /// Data types of an Exif value; each value is the GDI+ PropertyItem.Type code. Unknown marks a
    /// reference tag whose type is taken from the image.
    /// </summary>
    public enum EXIFPropertyTypes
    {
        ExifTypeUnknown = 0,
        ExifTypeUnsignedByte = 1,
        ExifTypeString = 2,
        ExifTypeUnsignedChar = 3,
        ExifTypeUnsignedInt = 4,
        ExifTypeUnsignedRational = 5,
        ExifTypeSignedByte = 6,
        ExifTypeUndefined = 7,
        ExifTypeSignedChar = 8,
        ExifTypeSignedInt = 9,
        ExifTypeSignedRational = 10,
        ExifTypeFloat = 11,
        ExifTypeDouble = 12
    }
}
