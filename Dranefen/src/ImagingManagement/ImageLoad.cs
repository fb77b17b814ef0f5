namespace Dranefen.ImagingManagement
{
    /// <summary>
    /// Where a <see cref="ManagedImage"/>'s bitmap came from.
    /// </summary>
    public enum ImageLoad
    {
        FromDisk,

        FromBitmap
    }
}
