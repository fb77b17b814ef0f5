using System;

namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Represents a failed analysis of an item. This class is used for containing a failed file
	///  search event.
	/// </summary>
	public sealed class FailedToAnalyzeItem
	{
		SearchingPluginBase m_sourcePlugin;
		/// <summary>
		/// Exposed through the Filename property as the ExaminedFile object itself, not as a path
		/// string.
		/// </summary>
		ExaminedFile m_file;
		Exception m_failureException;

		/// <summary>
		/// Inits a new instance.
		/// </summary>
		/// <param name="file">The file for which the analysis failed</param>
		/// <param name="sourcePlugin">The plugin which caused the failure</param>
		/// <param name="failureException">The exception which specifies the encountered error</param>
		public FailedToAnalyzeItem(ExaminedFile file,
			SearchingPluginBase sourcePlugin, Exception failureException)
		{
			m_sourcePlugin = sourcePlugin;
			m_file = file;
			m_failureException = failureException;
		}

		/// <summary>
		/// Gets the exception which describes why the file analysis failed.
		/// </summary>
		public Exception FailureException { get { return m_failureException; } }

		/// <summary>
		/// Gets the file which caused the failure.
		/// </summary>
		public ExaminedFile Filename { get { return m_file; } }

		/// <summary>
		/// Gets the plugin which was responsible for the failure.
		/// </summary>
		public SearchingPluginBase SourcePlugin { get { return m_sourcePlugin; } }
	}
}
