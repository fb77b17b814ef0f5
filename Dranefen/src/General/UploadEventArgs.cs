/*
 * Event data that pairs an image and its source path, passed to BitmapEventArgs, with the
 * FlickrPhotoID string given by whoever raises the event.
 */
using System.Drawing;

namespace Dranefen.General {
    public sealed class UploadEventArgs : BitmapEventArgs {
        private string flickrPhotoID;

        public UploadEventArgs(Bitmap image, string sourcePath, string flickrPhotoID) : base(image, sourcePath) {
            this.flickrPhotoID = flickrPhotoID;
        }

        public string FlickrPhotoID {
            get { return this.flickrPhotoID; }
        }
    }
}
