using System;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Thrown when the image encoder settings for an upload could not be filled, so the photo
    /// cannot be encoded.
    /// </summary>
    [Serializable()]
    public sealed class QualityNotSetException : Exception
    {
    }
}
