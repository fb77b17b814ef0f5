using System;

namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Provides data for the <see cref="SearchingPluginBase.FailedFileSearch"/> event.
	/// </summary>
	public sealed class FailedFileSearchEventArgs : 
		SearchResultEventArgs
	{
		SearchingPluginBase m_sourcePlugin;
		System.Exception m_failureException;

		/// <summary>
		/// The file goes to the base event data, while the plugin and exception are kept here. None
		/// of the three arguments is checked for null.
		/// </summary>
		public FailedFileSearchEventArgs(SearchingPluginBase sourcePlugin,
			ExaminedFile currentFile, System.Exception failureException):
			base(currentFile)
		{
			m_sourcePlugin = sourcePlugin;
			m_failureException = failureException;
		}

		/// <summary>
		/// Gets the plugins which initialized the failed search.
		/// </summary>
		public SearchingPluginBase SourcePlugin { get { return m_sourcePlugin; } }

		/// <summary>
		/// Gets the exception which caused the failure.
		/// </summary>
		public Exception FailureException { get { return m_failureException; } }
	}
}
