/*
 * Passes the result of an external command to event handlers: the command and its type, any
 * exception it raised, and an error handling mode that a handler can set.
 */
namespace Dranefen.Update
{
    using System;

    public sealed class CommandResultEventArgs
        : CommandEventArgs
    {
        private UpdateErrorHandlingMode _mode;
        private Exception _exception;

        public CommandResultEventArgs(CommandType type,
            ExternalCommand command, Exception exception)
            : base(type, command)
        {
            _exception = exception;
        }

        public UpdateErrorHandlingMode HandlingMode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// True exactly when the event was raised without an exception.
        /// </summary>
        public bool CompletedSuccessfully
        {
            get { return _exception == null; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
