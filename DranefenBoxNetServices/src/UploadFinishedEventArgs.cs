/*
 * Event data that hands the upload response to handlers; the constructor stores it once and
 * UploadResult only reads it.
 */
using System; 

namespace Dranefen.BoxNetServices
{
	public class UploadFinishedEventArgs : EventArgs
	{
		private UploadedFilesResponse _uploadResult;

		public UploadFinishedEventArgs(UploadedFilesResponse uploadResult)
		{
			_UploadResult = uploadResult;
		}

		#region Access functions

		public UploadedFilesResponse UploadResult
		{
			get
			{
				return _uploadResult;
			}
		}

		/// <summary>
		/// Write-only setter that only the constructor uses to fill the backing field.
		/// </summary>
		private UploadedFilesResponse _UploadResult
		{ set { _uploadResult = value;} }

		#endregion
	}
}
