/*
 * Holds fixed English texts for the upload dialog rather than resource lookups; each {n}
 * placeholder is filled by string.Format, so the argument order must match.
 */
namespace QuasaNo.VisionsAlbumCreator.Localisation
{
	/// <summary>
	/// Texts of the upload dialog.
	/// </summary>
	internal static class Strings
	{
		internal const string Uploading_X_photos = "Uploading {0} photos";
		internal const string Uploaded_X_photos = "Uploaded {0} photos";
		internal const string Upload_progress_info = "{0} sent, {1} failed, {2} duplicates";
		internal const string Cancel = "Cancel";
		internal const string Close = "Close";
	}
}
