#region NameSpaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using System.Xml.Serialization;

using Dranefen.General;
using Dranefen.Imaging;

#endregion

namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// A thread-safe manager of all thumbnails created by the application.
	/// </summary>
	public static class ThumbnailsManager
		{
		#region Constants And Fields

		/// <summary>
		/// A constant holding the extension of each thumbnail on disk.
		/// </summary>
		public const string ThumbnailExtension = ".Thumbnail";

		/// <summary>
		/// A constant holding the name of the folder where thumbnails are cached.
		/// </summary>
		public const string ThumbnailsFolderName = "ThumbData";

		/// <summary>
		/// A constant holding the name of the DB file.
		/// </summary>
		public const string DBFileName = "data.xmldb";
		#endregion

		#region Fields

		/// <summary>
		/// A field holding the thumbnails cache.
		/// </summary>
		private static ThumbnailCollectionData _thumbsData = new ThumbnailCollectionData();

		/// <summary>
		/// A field holding the property tag of the thumbnail embedded in the image's exif.
		/// </summary>
		private static int _exifThumbnailDataTag = 20507;

		/// <summary>
		/// A field holding the thumbnails folder.
		/// </summary>
		private static string _thumbnailsFolder = string.Empty;

		/// <summary>
		/// A field holding whether the thumbnails folder has been created yet.
		/// </summary>
		private static bool _isThumbnailsFolderSet;

		/// <summary>
		/// A field holding whether the thumbnails Data was loaded.
		/// </summary>
		private static bool _dataLoaded;

		/// <summary>
		/// The quality value doubles as the JPEG encoder quality, so its numeric value is passed
		/// straight to Encoder.Quality.
		/// </summary>
		private static ThumbnailQuality _thumbnailsQuality;
		private static EncoderParameters _encoderParams;
		private static ImageCodecInfo _codecInfo;

		/// <summary>
		/// A field holding the object used to synchronize access to the thumbnails cache.
		/// </summary>
		private static object _lockObject = new object();

        #endregion

		#region Constructors

		/// <summary>
		/// Initializes the static members
		/// </summary>
		static ThumbnailsManager()
			{
			// Assigning through the property builds the encoder parameters and codec;
			// CreateThumbnail depends on them being set before any save.
			ThumbnailsQuality = ThumbnailQuality.Normal;
			}
		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the thumbnails manager has loaded its cached images.
		/// </summary>
		public static bool DataLoaded { get { return _dataLoaded; } }

		/// <summary>
		/// Gets or sets the thumbnails quality for processing.
		/// </summary>
		public static ThumbnailQuality ThumbnailsQuality
			{
			get { return _thumbnailsQuality; }
			set
				{
				// The parameters are rebuilt only on a change, so setting the current value again
				// keeps the existing encoder objects.
				if (_thumbnailsQuality != value)
					{
					_thumbnailsQuality = value;
					Memory.DisposeObject(_encoderParams);
					_encoderParams = new EncoderParameters(1);
					// The enum value is cast to long because Encoder.Quality takes a long
					// parameter.
					_encoderParams.Param[0] = new EncoderParameter(Encoder.Quality, (long)value);
					_codecInfo = ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg);
					}
				}
			}

		/// <summary>
		/// Gets the full path of the thumbnails folder.
		/// </summary>
		public static string ThumbnailsFolder 
			{
			// The folder is resolved lazily on first read and the same path is returned after
			// that.
			get
				{
				// Check if we have created the thumbnails folder yet
				if (string.IsNullOrEmpty(_thumbnailsFolder))
					SetThumbnailsFolder();

				// Now return
				return _thumbnailsFolder;
				}
			}

		#endregion

		#region Methods

		#region Thumbnails Management
		
		/// <summary>
		/// Loads a Thumbnails Data file from disk.
		/// </summary>
		public static void LoadThumbnailsData()
			{
			OnStartingDataLoad(EventArgs.Empty);

			// Check the thumbnails folder
			SetThumbnailsFolder();

			// A missing index file leaves the current cache as it is; it does not clear it.
			XmlSerializer xmlSerializer = null;
			FileStream thumbFileStreamIn = null;

			// Try to read the file
			try
				{
				// Now create the xml serializer and try to read the file from disk
				xmlSerializer = new XmlSerializer(typeof(ThumbnailCollectionData));
				var thumbFileInfo = new FileInfo(Path.Combine(ThumbnailsFolder, DBFileName));

				if (thumbFileInfo.Exists)
					{
					thumbFileStreamIn = thumbFileInfo.OpenRead();

					// Read the thumbnails collection data
					_thumbsData = xmlSerializer.Deserialize(thumbFileStreamIn) as ThumbnailCollectionData;
					}
				}

				// Something was wrong with the file's scheme
			catch
				{
				// Any failure to open or parse the file falls back to an empty cache, so a broken
				// index costs regenerated thumbnails rather than a crash.
				_thumbsData = new ThumbnailCollectionData();
				}

				// Make sure we close the file stream
			finally
				{
				// Make sure we close the file stream
				if (thumbFileStreamIn != null)
					thumbFileStreamIn.Close();
				}

			// This is set even after a failed read, so it means a load was attempted, not that
			// anything was restored.
			_dataLoaded = true;
			OnDataLoadCompleted(new ProcessCountEventArgs(_thumbsData.Data.Count));
			}

		/// <summary>
		/// Saves the current Thumbnails Data to disk.
		/// </summary>
		public static void SaveThumbnailsData()
			{
			OnStartingDataSave(EventArgs.Empty);

			// First make sure out thumbnails folder exists
			SetThumbnailsFolder();

			StreamWriter thumbFileStreamOut = null;
			var xmlNamespaces = new XmlSerializerNamespaces();
			// An empty prefix and namespace keep the default xsi and xsd declarations out of the
			// saved XML.
			xmlNamespaces.Add(string.Empty, string.Empty);

			XmlSerializer xmlSerializer = null;

			try
				{
				// Now create serializer and writer for writing the XML document to disk
				xmlSerializer = new XmlSerializer(typeof(ThumbnailCollectionData));
				// Passing false overwrites the index file instead of appending to it.
				thumbFileStreamOut = new StreamWriter(Path.Combine(ThumbnailsFolder, DBFileName), false);

				// Only the serialization is locked, so other locked writes to the cache cannot
				// change it while it is being written out.
				lock (_lockObject)
					xmlSerializer.Serialize(thumbFileStreamOut, _thumbsData, xmlNamespaces);
				}
			finally
				{
				// Cleanup
				if (thumbFileStreamOut != null) thumbFileStreamOut.Close();
				}

			// Raise the event
			OnDataSaveCompleted(new ProcessCountEventArgs(_thumbsData.Data.Count));
			}

		/// <summary>
		/// Gets the thumbnail of the file from the collection of cached images.
		/// </summary>
		/// <param name="imagePath">The absolute path of the image.</param>
		/// <param name="size">The size of the thumbnail.</param>
		/// <returns></returns>
		public static ThumbnailData GetThumbnail(string imagePath, Size size)
			{
			// Frame 0 is the default frame.
			return GetThumbnail(imagePath, size, 0);
			}

		/// <summary>
		/// Gets the thumbnail of the file from the collection of cached images.
		/// </summary>
		/// <param name="imagePath">The absolute path of the image.</param>
		/// <param name="size">The size of the thumbnail.</param>
		/// <returns></returns>
		public static ThumbnailData GetThumbnail(string imagePath, Size size, int frame)
			{
			// Create the hashcode
			var hashCode = string.Format("{0}|{1}|{2}", imagePath, size, frame).GetHashCode();

			ThumbnailData newThumbData = null;

			// Check if it already exists, create a new thumbnail data and save it to the dictionary
			lock (_lockObject)
				if (!_thumbsData.Data.ContainsKey(hashCode))
					_thumbsData.Data.Add(hashCode, newThumbData = new ThumbnailData(new FileInfo(imagePath), size, frame));

			if (newThumbData != null)
				{

				// Now create the actual thumbnail
				CreateThumbnail(newThumbData);

				// Now return
				OnThumbnailReceived(new ThumbnailDataEventArgs(newThumbData));
				return newThumbData;
				}

			// Check whether the thumbnail path exits
			DateTime lastWrite = File.GetLastWriteTime(imagePath);
			// From here on the entry already exists, so the indexer cannot throw for a missing
			// key.
			ThumbnailData existingThumbData;
			lock (_lockObject)
				existingThumbData = _thumbsData.Data[hashCode];
			// This is cleared before the checks below; CreateThumbnail sets it again only when a
			// rebuild happens here.
			existingThumbData.ProcessedNow = false;

			// Any difference in the write time, earlier or later, triggers a rebuild.
			if (lastWrite != existingThumbData.LastWrite)
				{
				// The original file has changed, we need to update the thumbnail as well
				CreateThumbnail(existingThumbData);

				// Now update the last write
				existingThumbData.LastWrite = lastWrite;
				}
			else
				{
				// Even though the original file did not change we need to check whether
				// the thumbnail still exists, if doesn't we need to recreate the image
				if (!File.Exists(existingThumbData.ThumbnailPath))
					CreateThumbnail(existingThumbData);
				}

			// Return
			OnThumbnailReceived(new ThumbnailDataEventArgs(existingThumbData));
			return existingThumbData;
			}

		/// <summary>
		/// Clears the thumbnails data and deletes all of the thumbnails from disk.
		/// </summary>
		public static void ClearThumbnailsData()
			{
			// Delete all the thumbnails files and the one folder
			string[] files = Directory.GetFiles(ThumbnailsFolder);

			// Files that cannot be deleted are skipped, and the cache is cleared whatever the
			// outcome.
			foreach (var file in files)
				try
					{
					File.Delete(file);
					}

					// An error deleting the thumbnail file (most likely the file
					// is being used at the moment)
				catch
					{
					}

			// Now clear the collection
			int thumbsCount = _thumbsData.Data.Count;

			lock (_lockObject)
				_thumbsData.Data.Clear();

			OnDataCleared(new ProcessCountEventArgs(thumbsCount));
			// The emptied cache is saved at once, so the index file matches the wiped folder.
			SaveThumbnailsData();
			}

		/// <summary>
		/// Deletes all the thumbnails that their original file doesn't exists anymore.
		/// </summary>
		public static int CleanThumbnailsData()
			{
			// First remove entries from the collection that don't exist on disk
			var deleteKeys = new List<int>();

			// Entries whose source image is gone are collected under the lock and removed
			// afterwards, because removing keys while enumerating the dictionary would throw.
			lock (_lockObject)
				{
				foreach (var thumbData in _thumbsData.Data)
					{
					// Check if the original file still exists
					if (!File.Exists(thumbData.Value.Path))
						try
							{
							// Remove the thumbnail file
							File.Delete(thumbData.Value.ThumbnailPath);

							// Mark this key to remove
							deleteKeys.Add(thumbData.Key);
							}
						catch
							{
							}
					}
				}

			// Now delete the keys no longer needed
			int count = deleteKeys.Count;

			// The count so far covers removed entries; deleted orphan files are added to it below.
			lock (_lockObject)
				foreach (var key in deleteKeys)
					_thumbsData.Data.Remove(key);

			// Next delete thumbnails that are not in the collection of thumbnails
			var thumbDataDir = new DirectoryInfo(ThumbnailsFolder);
			// Only files carrying the thumbnail extension are looked at, so the index file itself
			// is never deleted here.
			FileInfo[] thumbnails = thumbDataDir.GetFiles("*" + ThumbnailExtension, SearchOption.TopDirectoryOnly);

			for (int i = 0; i < thumbnails.Length; i++)
				{
				var fileInfo = thumbnails[i];

				// The file name must be a whole integer key; any other name with this extension
				// makes int.Parse throw.
				bool known;
				lock (_lockObject)
					known = _thumbsData.Data.ContainsKey(int.Parse(Path.GetFileNameWithoutExtension(fileInfo.Name)));
				if (!known)
					{
					fileInfo.Delete();
					// The returned total is removed entries plus orphan files, for example 3 plus
					// 2 gives 5.
					count++;
					}
				}

			// Report & Save
			OnDataCleaned(new ProcessCountEventArgs(count));
			// The cleaned cache is saved so the next load does not bring back removed entries.
			SaveThumbnailsData();

			// Setting the local to null has no effect on the result.
			deleteKeys = null;
			return count;
			}

		/// <summary>
		/// Creates a thumbnail (Synchronously).
		/// </summary>
		/// <param name="thumbData">The thumbnail data.</param>
		private static void CreateThumbnail(ThumbnailData thumbData)
			{
			// Read the thumbnail from the file exif
			var realImage = (Bitmap)GetThumbnailFromFile(thumbData.Path);

			// Create the thumbnail attributes
			var thumbnailAttributes = new ThumbnailAttributes();
			// The thumbnail is scaled proportionally to fit the requested size.
			thumbnailAttributes.FitType = ThumbnailFitTypes.ProportionalFit;
			thumbnailAttributes.Size = thumbData.Size;
			thumbnailAttributes.LeaveEmptyRegions = false;
			thumbnailAttributes.UseNearestNeighborIfSmaller = true;

			// Did we succed in loading the thumbnail from the image exif
			// (Don't do this for small images)
			Bitmap thumbnail;

			// The embedded preview is used only when at least one side reaches the requested size;
			// otherwise the full file is decoded so the result is not scaled up from a tiny
			// preview.
			if (realImage != null && (realImage.Width >= thumbData.Size.Width || realImage.Height >= thumbData.Size.Height))
				{
				// Resize
				thumbnail = ThumbnailCreator.FromImage(realImage, thumbnailAttributes, thumbData.Frame);
				}
			else
				{
				// The full image is also used when the file has no embedded preview.
				thumbnail = ThumbnailCreator.FromFile(thumbData.Path, thumbnailAttributes, thumbData.Frame);
				}

			// Only save in case we could create a thumbnail
			if (thumbnail != null) thumbnail.Save(thumbData.ThumbnailPath, _codecInfo, _encoderParams);

			// Mark it
			thumbData.ProcessedNow = true;

			// Now dispose
			if (thumbnail != null) thumbnail.Dispose();

			// The source image is disposed only after resizing, since the thumbnail is built from
			// it.
			if (realImage != null) realImage.Dispose();

			// Now signalize the thumbnail data object
			OnThumbnailImageProcessed(new ThumbnailDataEventArgs(thumbData));
			}

		/// <summary>
		/// Gets a thumbanil from a file on disk.
		/// </summary>
		/// <param name="path">The full path to the file.</param>
		/// <returns></returns>
		private static Image GetThumbnailFromFile(string path)
			{
			// Returns null whenever the file cannot be read or has no embedded preview tag.
			Image thumbnail = null;

			// Load the file
			FileStream fs = null;

			try
				{
				// Open the file stream
				fs = File.OpenRead(path);

				// In order to save ram, we are loading the image into a 
				// memory stream and disposing everything else

				// Take the picture from the exif so we don't need too load the original file
				var whole = Image.FromStream(fs, false, false);

				// Check whether there is a thumbnail
				PropertyItem exifThumbnail = whole.GetPropertyItem(_exifThumbnailDataTag);

				// Value
				byte[] thumbnaibBytes = exifThumbnail.Value;
				// The preview bytes are copied into a stream of their own so the whole image and
				// file stream can be released.
				var thumbStream = new MemoryStream(thumbnaibBytes.Length);
				thumbStream.Write(thumbnaibBytes, 0, thumbnaibBytes.Length);
				thumbStream.Position = 0;

				// Now create the actual thumbnail
				using (var streamImage = Image.FromStream(thumbStream))
					thumbnail = new Bitmap(streamImage);

				// Clenaup
				thumbStream.Dispose();
				// Any exception, including a missing property, is swallowed and null is returned.
				whole.Dispose();
				}
			catch
				{
				}
			finally
				{
				// The file stream is closed in every case, whether or not a preview was found.
				if (fs != null) fs.Close();
				}

			return thumbnail;
			}
		#endregion

		#region Paths And Names
		
		/// <summary>
		/// Sets the thumbnails folder for management of thumbnails.
		/// </summary>
		private static void SetThumbnailsFolder()
			{
			// Check if we have already set what's need to set
			if (_isThumbnailsFolderSet)
				return;

			// Check that the thumbs folder path is valid and exists
			_thumbnailsFolder = Path.Combine(Globals.CustomLocalAppData, ThumbnailsFolderName);

			// CreateDirectory also creates any missing parent folders.
			if (!Directory.Exists(_thumbnailsFolder))
				Directory.CreateDirectory(_thumbnailsFolder);

			// Now remember we have done all this
			_isThumbnailsFolderSet = true;
			}
		#endregion
		#endregion

		#region Events & Signalizers

		#region StartingDataLoad
		/// <summary>
		/// An event raised when the data load is about to start.
		/// </summary>
		public static event StaticEventHandler StartingDataLoad;

		/// <summary>
		/// Raises the <see cref="StartingDataLoad" /> event.
		/// </summary>
		private static void OnStartingDataLoad(EventArgs e)
			{
			// Handlers run synchronously on the caller's thread.
			if (StartingDataLoad != null)
				StartingDataLoad(e);
			}
		#endregion

		#region StartingDataSave
		/// <summary>
		/// An event raised when the data save is about to start.
		/// </summary>
		public static event StaticEventHandler StartingDataSave;

		/// <summary>
		/// Raises the <see cref="StartingDataSave" /> event.
		/// </summary>
		private static void OnStartingDataSave(EventArgs e)
			{
			if (StartingDataSave != null)
				StartingDataSave(e);
			}
		#endregion

		#region DataLoadCompleted
		/// <summary>
		/// An event raised when the data load has ended.
		/// </summary>
		public static event StaticProcessCountEventHandler DataLoadCompleted;

		/// <summary>
		/// Raises the <see cref="DataLoadCompleted" /> event.
		/// </summary>
		private static void OnDataLoadCompleted(ProcessCountEventArgs e)
			{
			if (DataLoadCompleted != null)
				DataLoadCompleted(e);
			}
		#endregion

		#region DataSaveCompleted
		/// <summary>
		/// An event raised when the data save has ended.
		/// </summary>
		public static event StaticProcessCountEventHandler DataSaveCompleted;

		/// <summary>
		/// Raises the <see cref="DataSaveCompleted" /> event.
		/// </summary>
		private static void OnDataSaveCompleted(ProcessCountEventArgs e)
			{
			if (DataSaveCompleted != null)
				DataSaveCompleted(e);
			}
		#endregion

		#region DataCleared
		/// <summary>
		/// An event raised when the thumbnails data is cleared.
		/// </summary>
		public static event StaticProcessCountEventHandler DataCleared;

		/// <summary>
		/// Raises the <see cref="DataCleared" /> event.
		/// </summary>
		private static void OnDataCleared(ProcessCountEventArgs e)
			{
			if (DataCleared != null)
				DataCleared(e);
			}
		#endregion

		#region DataCleaned
		/// <summary>
		/// An event raised when the thumbnails data is cleaned.
		/// </summary>
		public static event StaticProcessCountEventHandler DataCleaned;

		/// <summary>
		/// Raises the <see cref="DataCleaned" /> event.
		/// </summary>
		private static void OnDataCleaned(ProcessCountEventArgs e)
			{
			if (DataCleaned != null)
				DataCleaned(e);
			}
		#endregion

		#region ThumbnailReceived
		/// <summary>
		/// An event raised when a thumbnail is requested from the collection.
		/// </summary>
		public static event StaticThumbnailDataEventHandler ThumbnailReceived;

		/// <summary>
		/// Raises the <see cref="ThumbnailReceived" /> event.
		/// </summary>
		private static void OnThumbnailReceived(ThumbnailDataEventArgs e)
			{
			if (ThumbnailReceived != null)
				ThumbnailReceived(e);
			}
		#endregion

		#region ThumbnailImageProcessed
		/// <summary>
		/// An event raised when a thumbnail image is created.
		/// </summary>
		public static event StaticThumbnailDataEventHandler ThumbnailImageProcessed;

		/// <summary>
		/// Raises the <see cref="ThumbnailImageProcessed" /> event.
		/// </summary>
		private static void OnThumbnailImageProcessed(ThumbnailDataEventArgs e)
			{
			if (ThumbnailImageProcessed != null)
				ThumbnailImageProcessed(e);
			}
		#endregion

		#endregion

		#region HandlersDeclaration

		/// <summary>
		/// Represents the method that will handle all static events (whether they raise
		/// in a static or an object level).
		/// </summary>
		public delegate void StaticEventHandler(EventArgs e);

		/// <summary>
		/// Represent a static event handler with a processed count.
		/// </summary>
		public delegate void StaticProcessCountEventHandler(ProcessCountEventArgs e);

		/// <summary>
		/// Represent a static event handler with the thumbnail data.
		/// </summary>
		public delegate void StaticThumbnailDataEventHandler(ThumbnailDataEventArgs e);

		/// <summary>
		/// Represent a static event handler with the thumbnail data during processing.
		/// </summary>
		public delegate void StaticThumbnailDataProgressHandler(ThumbnailDataProgressEventArgs thumbnailDataProgressEventArgs);

		#endregion
		}
	}
