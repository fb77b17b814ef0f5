namespace Dranefen.Imaging
{
    /// <summary>
    /// How the value of an Exif tag is edited; NotDefined is the unset value.
    /// </summary>
    public enum ExifEditModes
    {
        NotDefined,
        String,
        Rational,
        Number
    }
}
