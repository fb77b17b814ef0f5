/// <summary>
///   Images of the online account controls, looked up in the application's resource set.
/// </summary>
internal static class ImageResources {

    /// <summary>
    /// Casts whatever the resource set holds under the name, for the culture ImageResources2
    /// supplies, to Bitmap: an object of another type throws InvalidCastException here, while a
    /// null result passes through as null.
    /// </summary>
    private static System.Drawing.Bitmap GetBitmap(string name) {
        return (System.Drawing.Bitmap)ImageResources2.GetResourceManager().GetObject(name, ImageResources2.GetResourceCulture());
    }

    internal static System.Drawing.Bitmap GetCancelIcon() {
        return GetBitmap("CancelIcon");
    }

    /// <summary>
    /// Unlike its neighbours, this bypasses GetBitmap, so its resource name and culture are decided
    /// inside ImageResources2.
    /// </summary>
    internal static System.Drawing.Bitmap FlickrLogoB() {
        return ImageResources2.GetFlickrLogoB();
    }

    internal static System.Drawing.Bitmap VisionAlbumLogo() {
        return GetBitmap("VisionAlbumLogo");
    }

    /// <summary>
    /// From here on, each accessor passes its own method name as the resource key, so renaming a
    /// method leaves the lookup string unchanged.
    /// </summary>
    internal static System.Drawing.Bitmap DateFix_Apply_32x32() {
        return GetBitmap("DateFix_Apply_32x32");
    }

    internal static System.Drawing.Bitmap azf() {
        return GetBitmap("azf");
    }

    internal static System.Drawing.Bitmap azg() {
        return GetBitmap("azg");
    }

    internal static System.Drawing.Bitmap azh() {
        return GetBitmap("azh");
    }

    internal static System.Drawing.Bitmap azi() {
        return GetBitmap("azi");
    }

    internal static System.Drawing.Bitmap azz() {
        return GetBitmap("azz");
    }

    internal static System.Drawing.Bitmap baj() {
        return GetBitmap("baj");
    }

    internal static System.Drawing.Bitmap bar() {
        return GetBitmap("bar");
    }

    internal static System.Drawing.Bitmap bas() {
        return GetBitmap("bas");
    }
}
