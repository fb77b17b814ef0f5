namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Base for search providers, which tell whether a file matches what is searched for.
	/// </summary>
	public abstract class SearchingPluginBase : ParameterizedPluginBase
	{
		public SearchingPluginBase()
		{
		}
		public SearchingPluginBase(PluginConfiguration configuration) : base(configuration)
		{
		}
		/// <summary>
		/// Providers with a higher priority examine each file first.
		/// </summary>
		public virtual int Priority
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Returns whether the file matches; runs on the search's worker threads.
		/// </summary>
		public abstract bool AnalyzeFile(ExaminedFile file, SearchParameters searchParams, PluginParameters parameters);
	}
}
