/*
 * Carries the photo ID of a photo transfer event, and the derived class also carries the exception
 * that ended a failed transfer.
 */
#region  Using

using System;

#endregion

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Implements event arguments for Flickr Photo events.
    /// </summary>
    public class FlickrPhotoEventArgs : EventArgs
    {
        /// <summary>
        /// A single shared instance whose PhotoID is null, so every use of Empty refers to the same
        /// object.
        /// </summary>
        public static readonly FlickrPhotoEventArgs Empty = new FlickrPhotoEventArgs(null);

        private string _photoID;
        public string PhotoID 
        { 
            get
            {
                return this._photoID;
            }
        }
        
        public FlickrPhotoEventArgs(string photoID)
        {
            this._photoID = photoID;
        }
	}

    /// <summary>
    /// Implements event arguments for a photo transfer failed.
    /// </summary>
    public class FlickrPhotoTransferFailed : FlickrPhotoEventArgs
    {
        private Exception _error;
        public Exception Error
        {
            get
            {
                return this._error;
            }
        }
        /// <summary>
        /// The photo ID goes to the base class unchanged, and the error is stored as given, even
        /// when null.
        /// </summary>
        public FlickrPhotoTransferFailed(string photoID, Exception error) : base(photoID)
        {
            this._error = error;
        }
    }
}
