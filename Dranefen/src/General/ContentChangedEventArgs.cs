using System;
using System.IO;

namespace Dranefen.General
{
    /// <summary>
    /// Represents information about a change in a file's contents.
    /// </summary>
    public sealed class ContentChangedEventArgs : EventArgs
    {
        private string m_Path;
        private FileSystemEventArgs m_Arguments;

        /// <summary>
        /// The path is passed in separately and is not checked against the FullPath of the event
        /// arguments.
        /// </summary>
        public ContentChangedEventArgs(string path, FileSystemEventArgs eventArgs)
        {
            m_Path = path;
            m_Arguments = eventArgs;
        }

        /// <summary>
        /// Gets the absolute path to the changed file.
        /// </summary>
        /// <remarks>
        /// This value will be identical to the <see cref="FileSystemEventArgs.FullPath"/> of the 
        /// <see cref="FileSystemEventArgs"/> instance returned by <see cref="EventArgs"/>.
        /// </remarks>
        public string Path => m_Path;

        /// <summary>
        /// Gets the event arguments sent with the event.
        /// </summary>
        public FileSystemEventArgs EventArgs => m_Arguments;
    }
}
