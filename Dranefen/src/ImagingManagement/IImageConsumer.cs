namespace Dranefen.ImagingManagement
{
    /// <summary>
    /// An object using a <see cref="ManagedImage"/>; it is asked to give the image up before it is released.
    /// </summary>
    public interface IImageConsumer
    {
        /// <summary>
        /// Asks the consumer to stop using the image; returns whether it did.
        /// </summary>
        bool TryReleaseImage(bool force);
    }
}
