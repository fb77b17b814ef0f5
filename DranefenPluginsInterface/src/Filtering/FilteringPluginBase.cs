namespace Dranefen.PluginsInterface.Filtering
{
	/// <summary>
	/// Base for image filters. The filter processor locks the image into surfaces and calls
	/// PreProcess, then Process once for each part of the image (from several threads when the
	/// filter is MultiThreaded), then PostProcess.
	/// </summary>
	public abstract class FilteringPluginBase : ParameterizedPluginBase
	{
		public FilteringPluginBase()
		{
		}
		public FilteringPluginBase(PluginConfiguration configuration) : base(configuration)
		{
		}
		/// <summary>
		/// Whether the filter can be applied to parts of the image rather than the whole of it.
		/// </summary>
		public abstract bool SupportsRegionFiltering { get; }
		public abstract bool RequiresRegion { get; }
		public abstract bool MultiThreaded { get; }
		/// <summary>
		/// Whether the filter reads from an unchanged, read-only copy of the image.
		/// </summary>
		public abstract bool RequiresSourceCopy { get; }
		public abstract PreviewImageTypes PreviewImageType { get; }
		public abstract System.Drawing.Bitmap PreviewImage { get; }
		public abstract PluginParameters PreviewParameters { get; }
		public abstract void PreProcess(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs);
		/// <summary>
		/// Filters the rows from PartTop to PartBottom of each region and counts the pixels done in
		/// CompletedPixels. The source is null unless RequiresSourceCopy is set.
		/// </summary>
		public abstract void Process(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs, IProcessedPartDetails partDetails);
		public abstract void PostProcess(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs);
	}
}
