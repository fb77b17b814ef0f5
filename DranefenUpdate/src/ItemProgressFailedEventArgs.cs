using System;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the failed item events.
    /// </summary>
    public sealed class ItemProgressFailedEventArgs : 
        ItemUpdateEventArgs
    {
        /// <summary>
        /// Starts at Cancel. Failure handlers may change it, and it stays Cancel unless one does.
        /// </summary>
        private UpdateErrorHandlingMode m_Mode = UpdateErrorHandlingMode.Cancel;
        private Exception m_Exception;

        /// <summary>
        /// Creates a new instance of the <see cref="ItemProgressFailedEventArgs"/> class.
        /// </summary>
        /// <param name="failedItem">Item that's resulted in error.</param>
        /// <param name="exception">An exception occured.</param>
        public ItemProgressFailedEventArgs(IVersionComparable failedItem, 
            Exception exception)
            : base(failedItem)
        {
            // The failed item goes to the base class; the exception is stored as given, null
            // included.
            m_Exception = exception;
        }

        /// <summary>
        /// Gets an exception associated with the error.
        /// </summary>
        public Exception Exception
        {
            get { return m_Exception; }
        }

        /// <summary>
        /// Gets or sets the error handling mode
        /// </summary>
        public UpdateErrorHandlingMode HandlingMode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }
    }
}
