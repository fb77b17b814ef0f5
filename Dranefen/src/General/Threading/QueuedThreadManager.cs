/*
 * Runs caller-supplied delegates on dedicated threads, at most maximumRunningThreads at a time,
 * and holds further work in a first-in-first-out wait queue that can be capped. Each job travels
 * as a QueuedThreadBundle carrying a QueuedThreadState with its parameters and an abort flag.
 * ProcessQueuedThread raises the start, completion, exception or abort event, then FinalizeThread
 * drops the bundle from the active list and signals hasThreadsCompleted once nothing is running or
 * queued; the finished thread then starts the next queued job. Every shared list is read and
 * changed under thisLock. Abort clears the queue and then either sets each job's flag (Soft,
 * watched by a polling timer) or calls Thread.Abort.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;


namespace Dranefen.General.Threading {
    /// <summary>
    /// The running delegate receives this object as its argument, so a Soft abort reaches the job
    /// only if the delegate reads Abort and returns on its own.
    /// </summary>
    public sealed class QueuedThreadState {
        public QueuedThreadState(object[] parameters) {
            this.parameters = parameters;
        }

        public bool Abort {
            get { return this.abort; }
            set { this.abort = value; }
        }

        public object[] Parameters {
            get { return this.parameters; }
            set { this.parameters = value; }
        }

        /// <summary>
        /// Volatile so that a flag set by the aborting thread is seen by the worker without either
        /// side taking a lock.
        /// </summary>
        private volatile bool abort = false;
        private object[] parameters;
    }



    public sealed class ThreadQueueManager {
        public ThreadQueueManager(int maximumRunningThreads) : this(maximumRunningThreads, 0) { }

        public ThreadQueueManager(int maximumRunningThreads, int QueueLength) : this(maximumRunningThreads, QueueLength, true) { }

        /// <summary>
        /// With the shorter constructors the queue has no cap and jobs start as soon as a slot is
        /// free.
        /// </summary>
        public ThreadQueueManager(int maximumRunningThreads, int QueueLength, bool autoThreadStart) {
            // Establish the Maximum Allowable Running Threads
            this.maximumRunningThreads = maximumRunningThreads;

            // Establish the Size of the Wait Queue
            this.waitQueueLength = QueueLength;
            // A positive length is both the initial capacity and the cap checked in EnqueueThread,
            // while zero means no cap.
            if(QueueLength > 0)
                this.waitQueue = new Queue<QueuedThreadBundle>(QueueLength);
            else
                this.waitQueue = new Queue<QueuedThreadBundle>();

            // Establish the ActiveThreads Queue
            this.activeThreads = new ArrayList(this.maximumRunningThreads);

            // Set the Auto Thread Startup
            this.autoThreadStart = autoThreadStart;
        }




        public event QueuedThreadExceptionHandler ThreadThrewException;
        public event QueuedThreadHandler ThreadStarted;
        public event QueuedThreadHandler ThreadCompleted;
        public event QueuedThreadHandler ThreadAbortInitiated;
        public event QueuedThreadHandler ThreadAborted;

        public event EventHandler AllThreadsCompleted;
        public event EventHandler AllThreadsAborted;



        /// <summary>
        /// These helpers raise events on whichever thread calls them: start, completion and
        /// exception events come from the worker thread, and the all-completed and all-aborted
        /// events are raised while thisLock is held.
        /// </summary>
        private void OnThreadStarted(object sender, QueuedThreadEventArgs e) {
            if(this.ThreadStarted != null)
                this.ThreadStarted(sender, e);
        }

        private void  OnThreadCompleted(object sender, QueuedThreadEventArgs e) {
            if(this.ThreadCompleted != null)
                this.ThreadCompleted(sender, e);
        }

        private void OnThreadAborted(object sender, QueuedThreadEventArgs e) {
            if(this.ThreadAborted != null)
                this.ThreadAborted(sender, e);
        }

        private void OnThreadAbortInitiated(object sender, QueuedThreadEventArgs e) {
            if(this.ThreadAbortInitiated != null)
                this.ThreadAbortInitiated(sender, e);
        }

        private void OnThreadThrewException(object sender, QueuedThreadExceptionEventArgs e) {
            if(this.ThreadThrewException != null)
                this.ThreadThrewException(sender, e);
        }

        private void OnAllThreadsCompleted(object sender, EventArgs e) {
            if(this.AllThreadsCompleted != null)
                this.AllThreadsCompleted(sender, e);
        }

        private void OnAllThreadsAborted(object sender, EventArgs e) {
            if(this.AllThreadsAborted != null)
                this.AllThreadsAborted(sender, e);
        }




        /// <summary>
        /// If any threads are still active when the manager is collected, they are aborted with
        /// Thread.Abort and not waited for.
        /// </summary>
        ~ThreadQueueManager() {
            lock(this.thisLock) {
                if(this.activeThreads.Count > 0)
                    Abort(AbortMethods.Aggresive, false);
            }
        }



        public void EnqueueThread(QueuedThreadStart methodToExecute, params object[] parameters) {
            EnqueueThread(methodToExecute, ThreadPriority.Normal, parameters);
        }

        public void EnqueueThread(QueuedThreadStart methodToExecute, ThreadPriority priority, params object[] parameters) {
            EnqueueThread(methodToExecute, priority, false, parameters);
        }

        /// <summary>
        /// A job starts at once only when auto start is on, a slot is free and nothing is already
        /// waiting, so a new job never overtakes queued ones. With maximum 2 and queue length 3,
        /// jobs 1 and 2 start, jobs 3 to 5 wait, and job 6 throws.
        /// </summary>
        public void EnqueueThread(QueuedThreadStart methodToExecute, ThreadPriority priority, bool isBackground, params object[] parameters) {
            lock(this.thisLock) {
                QueuedThreadBundle bundle = new QueuedThreadBundle(methodToExecute, priority, isBackground, new QueuedThreadState(parameters));

                if(this.autoThreadStart && this.waitQueue.Count == 0 && this.activeThreads.Count < this.maximumRunningThreads)
                    StartThread(bundle);
                else
                // Queue
                if(this.waitQueueLength == 0 || this.waitQueue.Count < this.waitQueueLength)
                    this.waitQueue.Enqueue(bundle);
                else
                    throw new Exception("The Thread cannot be Queued due to Queue Overrun");
            }
        }





        public void Abort() {
            Abort(AbortMethods.Aggresive);
        }

        public void Abort(AbortMethods abortMethod) {
            Abort(abortMethod, false, 0);
        }

        public void Abort(AbortMethods abortMethod, bool wait) {
            Abort(abortMethod, wait, 0);
        }

        /// <summary>
        /// Runs in three steps: under the lock it clears the queue and copies the active list,
        /// outside the lock it signals each thread, and then it optionally waits for them to die.
        /// </summary>
        public void Abort(AbortMethods abortMethod, bool wait, int waitTimeout) {
            ArrayList threads = null;
            int i;

            lock(this.thisLock) {
                // With nothing running or queued it returns without raising any event.
                if(this.activeThreads.Count == 0 && this.waitQueue.Count == 0) return;

                // Empty the Wait Queue
                this.waitQueue.Clear();

                // Only queued work existed, so clearing it counts as completion.
                if(this.activeThreads.Count == 0) {
                    this.hasThreadsCompleted.Set();
                    OnAllThreadsCompleted(this, EventArgs.Empty);
                    return;
                }

                if(abortMethod == AbortMethods.Soft) {
                    if(this.abortTimer != null)
                        this.abortTimer.Dispose();

                    // The callback fires immediately and then every second, removing dead bundles
                    // from both lists. It raises AllThreadsAborted or AllThreadsCompleted when a
                    // list empties and disposes itself only once both lists are empty.
                    this.abortTimer = new Timer(delegate(object o) {
                        lock(this.thisLock) {
                            // We Need to Check to see if any of the Threads Died Prematurly
                            // If we dont then we would never get notification in the Event that either the ThreadCompletedEun or AllThreadsAborted
                            // Events dont happen due to premature dieing of Threads
                            bool dispose = true;
                            // Stops AllThreadsCompleted from also being raised in a tick that
                            // already reported AllThreadsAborted.
                            bool aborted = false;

                            if(this.abortedThreads.Count > 0) {
                                for(int i2 = 0; i2 < this.abortedThreads.Count; i2++) {
                                    if(!((QueuedThreadBundle)this.abortedThreads[i2]).Instance.IsAlive)
                                        this.abortedThreads.Remove(this.abortedThreads[i2]);
                                }

                                if(this.abortedThreads.Count == 0) {
                                    OnAllThreadsAborted(this, EventArgs.Empty);
                                    aborted = true;
                                }
                                else { dispose = false; }
                            }

                            if(this.activeThreads.Count > 0) {
                                for(int i2 = 0; i2 < this.activeThreads.Count; i2++) {
                                    if(!((QueuedThreadBundle)this.activeThreads[i2]).Instance.IsAlive)
                                        this.activeThreads.Remove(this.activeThreads[i2]);
                                }

                                if(this.activeThreads.Count == 0 && this.waitQueue.Count == 0) {
                                    this.hasThreadsCompleted.Set();
                                    if(!aborted)
                                        OnAllThreadsCompleted(this, EventArgs.Empty);
                                }
                                else { dispose = false; }
                            }

                            if(dispose && this.abortTimer != null)
                                this.abortTimer.Dispose();
                        }
                    }, null, 0, 1000);
                }

                // Each active bundle is recorded once, even across repeated Abort calls, so
                // FinalizeThread can tell when the last aborted thread has ended.
                for(i = 0; i < this.activeThreads.Count; i++) {
                    if(!this.abortedThreads.Contains(this.activeThreads[i]))
                        this.abortedThreads.Add(this.activeThreads[i]);
                }

                // A copy is taken so that the threads can be signalled after the lock is released.
                threads = new ArrayList(this.activeThreads.Count);
                threads.AddRange(this.activeThreads);
            }


            // Absolutely Necessary to not call the Abort on the activeThreads ArrayList...
            // Doing so causes a MAJOR deadlock / lock situation
            if(threads != null) {
                for(i = 0; i < threads.Count; i++) {
                    QueuedThreadBundle b = (QueuedThreadBundle)threads[i];

                    // Soft only sets the cooperative flag; otherwise Thread.Abort raises
                    // ThreadAbortException inside ProcessQueuedThread, which reports it as
                    // ThreadAborted.
                    if(abortMethod == AbortMethods.Soft)
                        b.State.Abort = true;
                    else
                        b.Instance.Abort();
                    OnThreadAbortInitiated(this, new QueuedThreadEventArgs(b));
                }
            }


            lock(this.thisLock) {
                if(threads != null) {
                    if(wait) {
                        bool finished = false;

                        while(!finished) {
                            finished = true;

                            // Monitor.Wait releases thisLock for up to 100 ms each round, so
                            // finishing threads can enter FinalizeThread while this loop polls
                            // IsAlive on the copied threads.
                            Monitor.Wait(this.thisLock, 100);

                            for(i = 0; i < threads.Count; i++) {
                                QueuedThreadBundle b = (QueuedThreadBundle)threads[i];
                                if(b.Instance.IsAlive)
                                    finished = false;
                            }
                        }

                        // Every copied thread is dead at this point, so any entries left in the
                        // active list are removed.
                        this.activeThreads.Clear();
                    }

                    threads = null;
                }
            }
        }


        /// <summary>
        /// Only enqueueing is affected: running jobs continue, and each finishing thread still
        /// starts the next queued job through StartQueuedThread.
        /// </summary>
        public void SuspendAutoThreadStart() {
            lock(this.thisLock) {
                this.autoThreadStart = false;
            }
        }

        public void ResumeAutoThreadStart() {
            lock(this.thisLock) {
                if(!this.autoThreadStart) {
                    this.autoThreadStart = true;
                    // Each call starts at most one job, so this fills only the free slots. With
                    // maximum 3 and one job running, two queued jobs start and the third call
                    // finds no free slot.
                    for(int i = 0; i < this.maximumRunningThreads; i++)
                        StartQueuedThread();
                }
            }
        }



        /// <summary>
        /// Blocks the caller without a timeout. Reset happens under the lock, so a completion
        /// already signalled before this call cannot leave the caller waiting, and queued work
        /// that has not started yet is waited for too.
        /// </summary>
        public void WaitUntilAllThreadsCompleted() {
            bool waitTime = false;

            lock(this.thisLock) {
                if(this.activeThreads.Count > 0 || this.waitQueue.Count > 0) {
                    this.hasThreadsCompleted.Reset();
                    waitTime = true;
                }
            }

            // The wait happens outside the lock so that the finishing thread can take thisLock in
            // FinalizeThread and set the event.
            if(waitTime)
                this.hasThreadsCompleted.WaitOne();
        }






        /// <summary>
        /// Entry point of every worker thread. Exceptions from the job become ThreadThrewException
        /// events rather than escaping the thread.
        /// </summary>
        private void ProcessQueuedThread(object queuedThreadObject) {
            QueuedThreadBundle q = (QueuedThreadBundle)queuedThreadObject;

            try {
                this.OnThreadStarted(this, new QueuedThreadEventArgs(q));
                q.StartMethod().Invoke(q.State);
                this.OnThreadCompleted(this, new QueuedThreadEventArgs(q));
            }
            catch(Exception ex) {
                // After the catch block the runtime raises ThreadAbortException again, so on an
                // aggressive abort the finally block still runs but StartQueuedThread below does
                // not.
                if(!(ex is System.Threading.ThreadAbortException))
                    this.OnThreadThrewException(this, new QueuedThreadExceptionEventArgs(q, ex));
                else
                    this.OnThreadAborted(this, new QueuedThreadEventArgs(q));
            }
            finally {
                // Runs on every exit path, so the slot is always given back and the completion
                // state is always updated.
                FinalizeThread(q);
            }

            StartQueuedThread();
        }

        private void FinalizeThread(QueuedThreadBundle q) {
            // This has to be in a try catch because it may be possible that we are aborted IN
            // the lock space and the Thread may not release the lock.  We must therefore
            // recall FinalizeThread so that it can release the lock as necessary.
            try {
                lock(this.thisLock) {
                    bool abortAllCompleted = false;

                    // Removing the last aborted bundle raises AllThreadsAborted, and the flag then
                    // suppresses AllThreadsCompleted for the same finish.
                    if(this.abortedThreads.Count > 0) {
                        if(this.abortedThreads.Contains(q))
                            this.abortedThreads.Remove(q);

                        if(this.abortedThreads.Count == 0) {
                            OnAllThreadsAborted(this, EventArgs.Empty);
                            abortAllCompleted = true;
                        }
                    }

                    if(this.activeThreads.Contains(q))
                        this.activeThreads.Remove(q);

                    // The bundle has left the active list before the next job is dequeued, so the
                    // queue check keeps a non-empty queue from signalling completion early.
                    if(this.activeThreads.Count == 0 && this.waitQueue.Count == 0) {
                        this.hasThreadsCompleted.Set();
                        if(!abortAllCompleted)
                            OnAllThreadsCompleted(this, EventArgs.Empty);
                    }
                }
            }
            catch(ThreadAbortException) {
                FinalizeThread(q);
            }
        }

        /// <summary>
        /// Starts at most one job per call, and only while a slot is free.
        /// </summary>
        private void StartQueuedThread() {
            lock(this.thisLock) {
                if(this.waitQueue.Count > 0 && this.activeThreads.Count < this.maximumRunningThreads)
                    StartThread(this.waitQueue.Dequeue());
            }
        }

        /// <summary>
        /// Both callers already hold thisLock. The bundle joins activeThreads before Start so its
        /// slot is counted at once and FinalizeThread can find it to remove it, however quickly the
        /// job ends.
        /// </summary>
        private void StartThread(QueuedThreadBundle q) {
            Thread t = new Thread(ProcessQueuedThread);
            t.IsBackground = q.IsBackground();
            t.Priority = q.GetPriority();
            q.SetThread(t);

            this.activeThreads.Add(q);
            t.Start(q);
        }




        /// <summary>
        /// Looks only at the wait queue, so it can be true while jobs are still running.
        /// </summary>
        public bool ThreadQueueEmpty {
            get {
                lock(this.thisLock) {
                    return this.waitQueue.Count == 0;
                }
            }
        }

        public int RunningThreadsCount {
            get {
                lock(this.thisLock) {
                    return this.activeThreads.Count;
                }
            }
        }

        /// <summary>
        /// Also true when jobs are queued but none is running, for example while auto start is
        /// suspended.
        /// </summary>
        public bool IsThreadsRunning {
            get {
                lock(this.thisLock) {
                    return this.waitQueue.Count > 0 || this.activeThreads.Count > 0;
                }
            }
        }




        /// <summary>
        /// Jobs not yet started, in the order they were enqueued.
        /// </summary>
        private Queue<QueuedThreadBundle> waitQueue;
        /// <summary>
        /// Bundles whose threads have been started and not yet finalized; its count is what is
        /// compared with maximumRunningThreads.
        /// </summary>
        private ArrayList activeThreads;
        /// <summary>
        /// Bundles signalled by Abort that have not yet been seen finishing, either by
        /// FinalizeThread or by the Soft-abort timer.
        /// </summary>
        private ArrayList abortedThreads = new ArrayList(10);
        /// <summary>
        /// Set when no work is running or queued, and reset by WaitUntilAllThreadsCompleted before
        /// it blocks.
        /// </summary>
        private ManualResetEvent hasThreadsCompleted = new ManualResetEvent(false);
        private ManualResetEvent hasThreadsAborted = new ManualResetEvent(false);
        private readonly object thisLock = new object();
        private readonly object threadLock = new object();

        private volatile bool autoThreadStart = false;
        private volatile int maximumRunningThreads = 10;
        private volatile int waitQueueLength = 100;
        /// <summary>
        /// At most one Soft-abort polling timer exists, because a new Soft abort disposes the
        /// previous one.
        /// </summary>
        private Timer abortTimer;
    }
}
