#region NameSpaces

using System;

#endregion

namespace Dranefen.General.Threading
    {
    /// <summary>
    /// Represents a <see cref="QueuedThread&lt;T&gt;" />'s exception handler.
    /// <remarks>This method is called by any <see cref="QueuedThread&lt;T&gt;" />
    /// when an exception had been throwing while executing the actual delegate.</remarks>
    /// </summary>
    public delegate void QueuedThreadExceptionHandler(Object sender, QueuedThreadExceptionEventArgs e);
    }
