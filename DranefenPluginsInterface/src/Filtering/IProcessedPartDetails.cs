namespace Dranefen.PluginsInterface.Filtering
{
	/// <summary>
	/// The part of the image one filter thread works on: for each region of the image, the rows
	/// from PartTop up to PartBottom.
	/// </summary>
	public interface IProcessedPartDetails
	{
		/// <summary>
		/// The pixels the filter has done so far, read for progress reports.
		/// </summary>
		long CompletedPixels { get; set; }
		int[] PartTop { get; }
		int[] PartBottom { get; }
		int ID { get; }
	}
}
