using System.Drawing;
using System.IO;
using System;
using System.Collections.Generic;

namespace Dranefen.ImagingManagement
{
    public abstract partial class ManagedImage
    {

        //object to lock for critical section whatsoever
        private object bmLock = new object();

        /// <summary>
        /// Source stream for this Image
        /// </summary>
        private FileStream imageSource;

        /// <summary>
        /// Managed Image
        /// </summary>
        private Bitmap mImage;

        /// <summary>
        /// Path this image was loaded from
        /// </summary>
        private string mImagePath;

        /// <summary>
        /// Info for reopening image if we need it lately
        /// </summary>
        private FileAccess _fileAccess;
        /// <summary>
        /// Stored so LoadFromFile can reopen the file with the same access and share flags after an
        /// unload.
        /// </summary>
        private FileShare _fileShare;

        /// <summary>
        /// Indicates if we previously tried to load the image already and we can avoid to try again(for optimization)        
        /// </summary>
        private bool _wasLoadedBefore;



        /// <summary>
        /// Consumers attached to this image
        /// </summary>
        protected List<IImageConsumer> Consumers = new List<IImageConsumer>();

        /// <summary>
        /// How this image has been loaded
        /// </summary>
        private ImageLoad loadMethod;

        /// <summary>
        /// The first Attach in the constructor loads the file immediately, so a missing or locked
        /// file makes construction throw.
        /// </summary>
        public ManagedImage(IImageConsumer consumer, string imagePath, FileAccess accessMode, FileShare shareMode)
        {
            mImagePath = imagePath;

            _fileAccess = accessMode;
            _fileShare = shareMode;
            loadMethod = ImageLoad.FromDisk;

            Attach(consumer);
        }

        #region Public Methods

        /// <summary>
        /// Releases a previously attached ImageComsumer from the Manager
        /// </summary>
        /// <param name="consumer"></param>
        /// <returns>True if the object was attached previously and detached succesfully, false otherwise(wasnt attached before)</returns>
        public virtual bool Release(IImageConsumer consumer)
        {
            return (Release(consumer, false, false));
        }

        /// <summary>
        /// A consumer is removed only if its TryReleaseImage agrees. Releasing a consumer that was
        /// never attached returns false and changes nothing. When the last consumer leaves, the
        /// image is unloaded unless skipImageUnload is set.
        /// </summary>
        protected bool Release(IImageConsumer consumer, bool skipImageUnload, bool tryForce)
        {
            bool res = false;
            lock (bmLock)
            {
                //Check if object is Attached to us
                if (Consumers.Contains(consumer))
                {
                    res = consumer.TryReleaseImage(tryForce);

                    if (res)
                    {
                        Consumers.Remove(consumer);

                        //Check if we need to close and free resources
                        //Close only if we're able to Load again
                        if (Consumers.Count == 0 && !skipImageUnload)
                            UnloadImage();
                    }
                }//object Contained
            }
            return (res);
        }


        /// <summary>
        /// Attaches a consumer to the image and loads it if neccesary
        /// </summary>
        /// <param name="consumer">Object accessing the image</param>
        public virtual void Attach(IImageConsumer consumer)
        {
            lock (bmLock)
            {
                //load if it wasn't loaded
                if (Consumers.Count == 0 && !_wasLoadedBefore && loadMethod == ImageLoad.FromDisk)
                {
                    LoadFromFile(mImagePath);
                }

                //add it into the map
                Consumers.Add(consumer);
            }
        }//Attach
        #endregion

        /// <summary>
        /// The caller keeps ownership of the bitmap: UnloadImage disposes only disk-loaded images.
        /// The unload runs before loadMethod changes, so a previous disk image is still disposed.
        /// </summary>
        protected void LoadFromBitmap(Bitmap image)
        {
            //free previous resources
            UnloadImage();

            try
            {
                mImage = image;
                loadMethod = ImageLoad.FromBitmap;
                _wasLoadedBefore = true;
            }
            catch
            {
                //check that resources are reclaimed
                UnloadImage();
                throw;
            }
        }

        /// <summary>
        /// Carga/Recarga el recurso en memoria
        /// </summary>
        protected void LoadFromFile(string filename)
        {
            //free previous resources
            UnloadImage();

            try
            {
                // The stream stays open for the bitmap's lifetime, because GDI+ reads lazily from
                // the source stream, and it is closed only in UnloadImage. The filename argument
                // is ignored; mImagePath is always opened.
                imageSource = new FileStream(mImagePath, FileMode.Open, _fileAccess, _fileShare);

                // Cargamos el recurso
                mImage = System.Drawing.Image.FromStream(imageSource, false, false) as Bitmap;
                loadMethod = ImageLoad.FromDisk;
                _wasLoadedBefore = true;
            }
            catch
            {
                //check that resources are reclaimed
                UnloadImage();
                throw;
            }
        }//LoadImage

        /// <summary>
        /// Frees resources, MUST BE called when we leave or dispose the image
        /// </summary>
        protected void UnloadImage()
        {
            if (mImage != null)
            {
                if (loadMethod == ImageLoad.FromDisk)
                {
                    mImage.Dispose();
                }
                mImage = null;
            }

            // Relies on loadMethod still describing how the current resources were obtained, so it
            // must run before loadMethod is reassigned.
            if (loadMethod == ImageLoad.FromDisk && imageSource != null)
            {
                imageSource.Close();
                imageSource = null;
            }

            // Cleared so the next Attach after a full release loads the file again.
            _wasLoadedBefore = false;
        }
        #region Properties


        /// <summary>
        /// Image content
        /// </summary>
        public Bitmap Image
        {
            get { return mImage; }
        }

        /// <summary>
        /// Root path from wich this object was loaded
        /// </summary>
        public string ImagePath
        {
            get { return mImagePath; }
        }
        #endregion

    }
}
