using System;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the <c>UpdateManager.ProgressFailed</c> event.
    /// </summary>
    public sealed class ProgressFailedEventArgs : EventArgs
    {
        private Exception m_Exception;

        /// <summary>
        /// Creates a new instance of the <c>ProgressFailedEventArgs</c> class.
        /// </summary>
        /// <param name="exception">An exception that has occured.</param>
        public ProgressFailedEventArgs(Exception exception)
        {
            // Stored as given, null included. This is the only payload, so handlers see no item or
            // progress counts.
            m_Exception = exception;
        }

        /// <summary>
        /// Gets an exception description.
        /// </summary>
        public Exception Exception
        {
            get { return m_Exception; }
        }
    }
}
