namespace Dranefen.General.Threading
    {
    #region NameSpaces


    #endregion

    /// <summary>
    /// A enumeration representing all types of abort options for a <see cref="QueuedThread&lt;T&gt;" />.
    /// <remarks>Only <see cref="Aggresive" /> kills the thread immediately, while
    /// <see cref="Soft" /> also checks the thread's state.</remarks>
    /// </summary>
    public enum AbortMethods
        {
        /// <summary>
        /// When used, the thread is terminated instantly regardless the work 
        /// state of the thread.
        /// </summary>
        Aggresive,
        
        /// <summary>
        /// When used, the thread is messaged of its cancellation and allowed 
        /// to cancel itself before termination.
        /// </summary>
        Soft,

        /// <summary>
        /// Same as <see cref="Aggresive" />.
        /// </summary>
        AbortAllThreads = Aggresive,

        /// <summary>
        /// Same as <see cref="Aggresive" />.
        /// </summary>
        Abort = Aggresive
        }
    }
