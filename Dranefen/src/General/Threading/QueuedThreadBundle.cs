/*
 * Holds one queued work item: its start delegate, priority, background flag and state object, all
 * fixed in the constructor. Once a thread has been stored with SetThread, it also holds that
 * thread. The getters hand these values back to whatever code configures and starts that thread.
 */
namespace Dranefen.General.Threading
    {
    #region NameSpaces

    using System.Threading;

    #endregion

    /// <summary>
    /// One queued work item of a <see cref="ThreadQueueManager"/>: the method, how to run it, and its thread once started.
    /// </summary>
    internal sealed class QueuedThreadBundle : IQueuedThread
        {
        QueuedThreadStart start;

        ThreadPriority priority;

        bool isBackground;

        QueuedThreadState state;

        /// <summary>
        /// Stays null, so Instance returns null, until SetThread is called; the bundle never
        /// creates or starts a thread itself.
        /// </summary>
        Thread thread;

        internal QueuedThreadBundle(QueuedThreadStart start, ThreadPriority priority, bool isBackground, QueuedThreadState state)
            {
            this.start = start;
            this.priority = priority;
            this.isBackground = isBackground;
            this.state = state;
            }

        public Thread Instance
            {
            get { return this.thread; }
            }

        public QueuedThreadState State
            {
            get { return this.state; }
            }

        internal QueuedThreadStart StartMethod()
            {
            return this.start;
            }

        internal bool IsBackground()
            {
            return this.isBackground;
            }

        internal ThreadPriority GetPriority()
            {
            return this.priority;
            }

        /// <summary>
        /// Replaces any thread stored earlier. Nothing here checks that the thread actually runs
        /// the delegate returned by StartMethod.
        /// </summary>
        internal void SetThread(Thread thread)
            {
            this.thread = thread;
            }
        }
    }
