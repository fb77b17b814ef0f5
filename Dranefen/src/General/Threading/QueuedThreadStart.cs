#region NameSpaces


#endregion

namespace Dranefen.General.Threading
    {
    /// <summary>
    /// Represents a <see cref="QueuedThread&lt;T&gt;" />'s Start handler.
    /// </summary>
    public delegate void QueuedThreadStart(QueuedThreadState state);
    }
