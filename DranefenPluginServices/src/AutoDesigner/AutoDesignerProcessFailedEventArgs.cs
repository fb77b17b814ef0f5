/*
 * Event data carrying the exception that made an auto-designer process fail, stored at
 * construction and exposed through a read-only property.
 */
using System;

namespace Dranefen.PluginServices.AutoDesigner
{
    public sealed class AutoDesignerProcessFailedEventArgs : EventArgs
    {
        private readonly Exception _exception;

        public AutoDesignerProcessFailedEventArgs(Exception exception)
        {
            _exception = exception;
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
