using System.Collections.Generic;


namespace Dranefen.ImagingManagement
{

    /// <summary>
    /// Manager class that provides access to the shared ManagedImages.
    /// </summary>
    public static class ImageSupplier
    {
        /// <summary>
        /// Queue of images and their corresponding requests.
        /// </summary>
        private static Dictionary<string, ReadOnlyManagedImage> _readOnlyQueue = new Dictionary<string, ReadOnlyManagedImage>();

        /// <summary>
        /// Keyed by path as given, so two spellings of the same file get separate entries. Neither
        /// dictionary is locked, and an entry is never removed here, even after all its consumers
        /// release.
        /// </summary>
        private static Dictionary<string, ReadWriteManagedImage> _readWriteQueue = new Dictionary<string, ReadWriteManagedImage>();

        /// <summary>
        /// Provides a readonly ManagedImage shared among different consumers
        /// </summary>
        /// <param name="requestingConsumer">Object requesting the image</param>
        /// <returns>A readonly ManagedImage instance</returns>
        public static ReadOnlyManagedImage RequestImageForRead(IImageConsumer requestingConsumer, string imagePath)
        {

            //check the queue, this avoids loading the image numerous times if for some reason
            //it is requested by many consumers at the same time
            ReadOnlyManagedImage ri = null;
            // A repeat request for a path attaches the consumer to the existing instance instead
            // of reading the file again.
            if (_readOnlyQueue.ContainsKey(imagePath))
            {
                ri = _readOnlyQueue[imagePath];
                ri.Attach(requestingConsumer);
            }
            else
            {
                ri = new ReadOnlyManagedImage(imagePath, requestingConsumer);
                _readOnlyQueue.Add(imagePath, ri);
            }

            return (ri);
        }

        #region Write
        /// <summary>
        /// Provides a writtable ManagedImage that could be shared between different consumers
        /// only one writer per image is allowed
        /// </summary>
        /// <param name="requestingConsumer">Object requesting the image</param>
        /// <returns>A writable ManagedImage instance</returns>
        public static ReadWriteManagedImage RequestImageForWrite(IImageConsumer requestingConsumer, string imagePath)
        {

            //check the queue, this avoids incompatible write requests
            ReadWriteManagedImage ri = null;
            // Read and write requests for the same path are kept in separate dictionaries, so one
            // file can be open once for reading and once for writing.
            if (_readWriteQueue.ContainsKey(imagePath))
            {
                ri = _readWriteQueue[imagePath];
                ri.Attach(requestingConsumer);
            }
            else
            {
                ri = new ReadWriteManagedImage(imagePath, requestingConsumer);
                _readWriteQueue.Add(imagePath, ri);
            }

            return (ri);
        }
        #endregion Write

    }//ImageSupplier class
}
