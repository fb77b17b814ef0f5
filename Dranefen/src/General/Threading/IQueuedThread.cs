#region NameSpaces

using System.Threading;

#endregion

namespace Dranefen.General.Threading
    {
    /// <summary>
    /// Represents an <see cref="IQueuedThread"/>.
    /// </summary>
    public interface IQueuedThread
        {
        /// <summary>
        /// Gets the actual thread for this object.
        /// </summary>
        Thread Instance { get; }

        /// <summary>
        /// Gets the state of this queued thread.
        /// </summary>
        QueuedThreadState State { get; }
        }
    }
