namespace Dranefen.Imaging
{
    /// <summary>
    /// Text used by <see cref="ExifEditor" />: XPath queries into the tag reference
    /// (Resources/ExifReference.xml, read through <see cref="ExifResources" />), its attribute
    /// names, number formats and messages. The XPath queries take the tag id in decimal.
    /// </summary>
    internal static class UMEXIF
    {
        // Tag elements
        internal const string xPathAll = "/tags/tag";
        internal const string xPathFindByIDFormat = "/tags/tag[@id='{0}']";
        internal const string xPathDescFind = "/tags/tag[@id='{0}']/description";

        // Named values of a tag, or of one section of a tag ({1} is the section name)
        internal const string xPathFindById = "/tags/tag[@id='{0}']/value";
        internal const string xPathFindByIdValue = "/tags/tag[@id='{0}']/value[@raw='{1}']";
        internal const string xPathFindSection = "/tags/tag[@id='{0}']/section[@name='{1}']/value";
        internal const string xPathFindSectionValue = "/tags/tag[@id='{0}']/section[@name='{1}']/value[@raw='{2}']";

        // Attribute names
        internal const string xmlDocTitleAttribute = "title";
        internal const string xmlDocUnitsAttribute = "units";
        internal const string xmlDocTypeAttribute = "raw";
        internal const string xmlDocIsDateTimeAttribute = "date_time";
        internal const string xmlDocBitMaskAttribute = "mask_start";
        internal const string xmlDocBitNumberAttribute = "mask_length";
        internal const string exifIsBooleanTrue = "true";

        // Formats
        internal const string standardStringFormat = "G";
        internal const string standardStringFormatHex = "X4";
        internal const string exifRationalFormat = "{0}/{1}";

        // Messages
        internal const string exifIdErrorMessage = "Unknown tag 0x{0}";
        internal const string exifRationalZero = "Undefined";
        internal const string exifBadDateTime = "Invalid date";
        internal const string exifErrorInvalidTagType = "The property is not a rational number.";
        internal const string exifPropertyIdParameter = "exifProperty";
        internal const string noImageLoaded = "Image is not loaded yet";
    }
}
