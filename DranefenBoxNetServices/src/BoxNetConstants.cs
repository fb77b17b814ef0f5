namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Pieces of the multipart body that the uploader sends.
	/// </summary>
	public static class BoxNetConstants
	{
		/// <summary>
		/// The multipart boundary (RFC 2046); it must not occur in the content.
		/// </summary>
		public const string BoundaryString = "----DranefenBoxNetBoundary";

		/// <summary>
		/// Put before the boundary at the start of each part.
		/// </summary>
		public const string Dashes = "--";

		/// <summary>
		/// Line end of the multipart headers.
		/// </summary>
		public const string CRLF = "\r\n";
	}
}
