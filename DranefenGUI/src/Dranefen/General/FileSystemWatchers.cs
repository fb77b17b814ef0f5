using System;

namespace Dranefen.General
{
	/// <summary>
	/// Application-wide notification of changed folder contents. Nothing in the project registers
	/// folders to watch, so the event is never raised.
	/// </summary>
	public static class FileSystemWatchers
	{
		public static event EventHandler<ContentChangedEventArgs> FileSystemContentChanged;
	}
}
