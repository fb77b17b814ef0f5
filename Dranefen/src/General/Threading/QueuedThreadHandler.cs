#region NameSpaces

using System;

#endregion

namespace Dranefen.General.Threading
    {
    /// <summary>
    /// Represents a <see cref="QueuedThread&lt;T&gt;" />'s handler.
    /// </summary>
    public delegate void QueuedThreadHandler(Object sender, QueuedThreadEventArgs e);
    }
