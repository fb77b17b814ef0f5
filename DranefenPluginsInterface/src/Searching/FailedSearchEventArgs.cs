using System;

namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Provides data for the <see cref="SearchingPluginBase.FailedSearch"/> event.
	/// </summary>
	public sealed class FailedSearchEventArgs :
		EventArgs
	{
		/// <summary>
		/// Null until SetException assigns it, so handlers may see no exception.
		/// </summary>
		Exception m_exception;

		public FailedSearchEventArgs(Exception failureException)
		{
			SetException(failureException);
		}

		/// <summary>
		/// Gets the exception which caused the search to fail.
		/// </summary>
		public System.Exception Exception { get { return m_exception; } }

		private void SetException(Exception failureException)
		{
			m_exception = failureException;
		}
	}
}
