/*
 * Renders auto-designed pages. Each page's layers are drawn, or fetched from an application cache,
 * by a pool of queue threads and then composited in layer order onto one bitmap per page; the
 * finished bitmaps are reported through ProcessFinished. ProcessAll queues every page on a
 * one-thread page queue, whose routine runs PageProcessDeleate and then waits for that page's
 * layer queue, while ProcessPage runs PageProcessDeleate directly on the caller. Layer workers
 * hand each result to InsertIntoResultList, which composites consecutive layers and calls
 * FinishPage after the last one. All pages of a run share one PageRenderContext and the
 * processor's result list and counters. A worker failure is routed through a thread-pool call to
 * InternalAbort, which tears down both queues and returns the state to Idle.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

using Dranefen.General.Threading;
using Dranefen.PluginsInterface.Filtering;
using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

#endregion

namespace Dranefen.PluginServices.AutoDesigner
{
    /// <summary>
    /// One instance runs one process at a time. Starting another while the state is Running aborts
    /// the first, because the state, queues, result list and counters all live on the instance.
    /// </summary>
    public sealed class AutoDesignerProcessor
    {
        /// <summary>
        /// Backing delegates for the public events. Their accessors swap them with
        /// Interlocked.CompareExchange, and the Raise methods invoke them synchronously on
        /// whichever thread raises them, which for the layer events is a queue worker.
        /// </summary>
        event EventHandler processStarted;
        event EventHandler<AutoDesignerProcessFailedEventArgs> processFailed;
        event EventHandler processAborted;
        event EventHandler<AutoDesignerProcessEventArgs> processFinished;
        event EventHandler<CachedLayerEventArgs> requestLayerFromCache;
        event EventHandler<SaveLayerCacheEventArgs> trySavingLayerToCache;
        event EventHandler<LayerProcessEventArgs> layerProcessStarted;
        event EventHandler<LayerProcessFailedEventArgs> layerProcessFailed;
        event EventHandler<LayerProcessEventArgs> layerProcessAborted;
        event EventHandler<LayerProcessEventArgs> layerProcessFinished;

        /// <summary>
        /// Worker count for each page's layer queue, kept within 1 to 32 by TotalThreads.
        /// </summary>
        int totalThreads = 1;
        /// <summary>
        /// Passed with every layer work item; the page queue is not given it.
        /// </summary>
        ThreadPriority processPriority = ThreadPriority.Normal;
        /// <summary>
        /// Finished layers of the current page that are waiting to be composited, keyed and sorted
        /// by layer index. It is replaced for each page and guarded by layerDoneLockObject.
        /// </summary>
        SortedList<int, LayerProcessContext> queuedResults;
        /// <summary>
        /// Number of layers of the current page composited so far. Because layers are composited in
        /// index order from 0, it is also the index of the next layer that may be drawn.
        /// </summary>
        volatile int layersDone;
        /// <summary>
        /// Pages finished in this run, compared in FinishPage against the shared context's
        /// PageIndex.
        /// </summary>
        volatile int pagesDone;
        /// <summary>
        /// Created with one thread in ProcessAll, so pages are processed one after another.
        /// </summary>
        ThreadQueueManager pageQueueManager;
        /// <summary>
        /// Created for each page by PageProcessDeleate with totalThreads workers; InternalAbort
        /// sets it to null.
        /// </summary>
        ThreadQueueManager layerQueueManager;
        /// <summary>
        /// Volatile so that workers reading it without a lock see a change from Running to Aborting
        /// or Idle.
        /// </summary>
        volatile ProcessStates state;
        /// <summary>
        /// Guards queuedResults and layersDone while results are inserted and composited.
        /// </summary>
        object layerDoneLockObject = new object();
        /// <summary>
        /// Guards pagesDone and the page bitmap collection in FinishPage. It is taken inside
        /// layerDoneLockObject when the last layer of a page completes.
        /// </summary>
        object pageDoneLockObject = new object();
        /// <summary>
        /// Serializes starting a process and the check-and-set of Running to Aborting in
        /// InternalAbort.
        /// </summary>
        object stateMachineLockObject = new object();

        /// <summary>
        /// In milliseconds; compared against a layer's elapsed time in InsertIntoResultList.
        /// </summary>
        int cachingThreshold = 250;

        #region Events
        /// <summary>
        /// Occurs when auto design process started.
        /// </summary>
        public event EventHandler ProcessStarted
        {
            // Retries the combine until no other thread has replaced the delegate between the read
            // and the exchange, so concurrent subscribers are not lost.
            add
            {
                EventHandler original, wanted;
                do
                {
                    original = this.processStarted;
                    wanted = (EventHandler)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler>(ref this.processStarted, wanted, original));
            }
            // Uses the same retry loop. Delegate.Remove returns the list unchanged when the
            // handler is not subscribed, so the exchange still succeeds.
            remove
            {
                EventHandler original, wanted;
                do
                {
                    original = this.processStarted;
                    wanted = (EventHandler)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler>(ref this.processStarted, wanted, original));
            }
        }

        /// <summary>
        /// Handlers run synchronously. From ProcessAll and ProcessPage that is the caller's thread,
        /// with the state lock still held.
        /// </summary>
        private void RaiseProcessStarted(object sender, EventArgs e)
        {
            if (this.processStarted != null)
            {
                this.processStarted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when auto design process failed.
        /// </summary>
        public event EventHandler<AutoDesignerProcessFailedEventArgs> ProcessFailed
        {
            // Same compare-and-swap loop as the other events.
            add
            {
                EventHandler<AutoDesignerProcessFailedEventArgs> original, wanted;
                do
                {
                    original = this.processFailed;
                    wanted = (EventHandler<AutoDesignerProcessFailedEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<AutoDesignerProcessFailedEventArgs>>(ref this.processFailed, wanted, original));
            }
            remove
            {
                EventHandler<AutoDesignerProcessFailedEventArgs> original, wanted;
                do
                {
                    original = this.processFailed;
                    wanted = (EventHandler<AutoDesignerProcessFailedEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<AutoDesignerProcessFailedEventArgs>>(ref this.processFailed, wanted, original));
            }
        }

        /// <summary>
        /// Raised either from a start method's catch or from a thread-pool thread queued by
        /// ThreadAbort, in both cases after InternalAbort(false).
        /// </summary>
        private void RaiseProcessFailed(object sender, AutoDesignerProcessFailedEventArgs e)
        {
            if (this.processFailed != null)
            {
                this.processFailed(sender, e);
            }
        }

        /// <summary>
        /// Occurs when auto design was aborted.
        /// </summary>
        public event EventHandler ProcessAborted
        {
            add
            {
                EventHandler original, wanted;
                do
                {
                    original = this.processAborted;
                    wanted = (EventHandler)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler>(ref this.processAborted, wanted, original));
            }
            remove
            {
                EventHandler original, wanted;
                do
                {
                    original = this.processAborted;
                    wanted = (EventHandler)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler>(ref this.processAborted, wanted, original));
            }
        }

        /// <summary>
        /// Raised only through Abort, not when a failure tears the process down.
        /// </summary>
        private void RaiseProcessAborted(object sender, EventArgs e)
        {
            if (this.processAborted != null)
            {
                this.processAborted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when auto design process finished.
        /// </summary>
        public event EventHandler<AutoDesignerProcessEventArgs> ProcessFinished
        {
            add
            {
                EventHandler<AutoDesignerProcessEventArgs> original, wanted;
                do
                {
                    original = this.processFinished;
                    wanted = (EventHandler<AutoDesignerProcessEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<AutoDesignerProcessEventArgs>>(ref this.processFinished, wanted, original));
            }
            remove
            {
                EventHandler<AutoDesignerProcessEventArgs> original, wanted;
                do
                {
                    original = this.processFinished;
                    wanted = (EventHandler<AutoDesignerProcessEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<AutoDesignerProcessEventArgs>>(ref this.processFinished, wanted, original));
            }
        }

        /// <summary>
        /// Raised by FinishPage after the last page, or at once by ProcessAll for an empty page
        /// collection; in both cases the state is already Idle.
        /// </summary>
        private void RaiseProcessFinished(object sender, AutoDesignerProcessEventArgs e)
        {
            if (this.processFinished != null)
            {
                this.processFinished(sender, e);
            }
        }

        /// <summary>
        /// Occurs when a layer was requested from the application's cache.
        /// </summary>
        /// <remarks>See <see cref="CachedLayerEventArgs"/> class for further illustration.</remarks>
        public event EventHandler<CachedLayerEventArgs> RequestLayerFromCache
        {
            add
            {
                EventHandler<CachedLayerEventArgs> original, wanted;
                do
                {
                    original = this.requestLayerFromCache;
                    wanted = (EventHandler<CachedLayerEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<CachedLayerEventArgs>>(ref this.requestLayerFromCache, wanted, original));
            }
            remove
            {
                EventHandler<CachedLayerEventArgs> original, wanted;
                do
                {
                    original = this.requestLayerFromCache;
                    wanted = (EventHandler<CachedLayerEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<CachedLayerEventArgs>>(ref this.requestLayerFromCache, wanted, original));
            }
        }

        /// <summary>
        /// A handler supplies a result by setting CachedResult. The layer worker then skips
        /// drawing, and this class never disposes that surface.
        /// </summary>
        private void RaiseRequestLayerFromCache(object sender, CachedLayerEventArgs e)
        {
            if (this.requestLayerFromCache != null)
            {
                this.requestLayerFromCache(sender, e);
            }
        }

        /// <summary>
        /// Occurs when a resulting layer can be saved.
        /// </summary>
        /// <remarks>See <see cref="SaveLayerCacheEventArgs"/> class for more information.</remarks>
        public event EventHandler<SaveLayerCacheEventArgs> TrySavingLayerToCache
        {
            add
            {
                EventHandler<SaveLayerCacheEventArgs> original, wanted;
                do
                {
                    original = this.trySavingLayerToCache;
                    wanted = (EventHandler<SaveLayerCacheEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<SaveLayerCacheEventArgs>>(ref this.trySavingLayerToCache, wanted, original));
            }
            remove
            {
                EventHandler<SaveLayerCacheEventArgs> original, wanted;
                do
                {
                    original = this.trySavingLayerToCache;
                    wanted = (EventHandler<SaveLayerCacheEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<SaveLayerCacheEventArgs>>(ref this.trySavingLayerToCache, wanted, original));
            }
        }

        /// <summary>
        /// Raised only when the layer's elapsed time passes the threshold. A handler that sets
        /// Saved takes over the surface, which is then not disposed here.
        /// </summary>
        private void RaiseTrySavingLayerToCache(object sender, SaveLayerCacheEventArgs e)
        {
            if (this.trySavingLayerToCache != null)
            {
                this.trySavingLayerToCache(sender, e);
            }
        }

        /// <summary>
        /// Occurs when layer was started.
        /// </summary>
        public event EventHandler<LayerProcessEventArgs> LayerProcessStarted
        {
            add
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessStarted;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessStarted, wanted, original));
            }
            remove
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessStarted;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessStarted, wanted, original));
            }
        }

        /// <summary>
        /// Raised on the layer worker before the cache lookup or drawing has filled in the surface.
        /// </summary>
        private void RaiseLayerProcessStarted(object sender, LayerProcessEventArgs e)
        {
            if (this.layerProcessStarted != null)
            {
                this.layerProcessStarted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when layer process failed.
        /// </summary>
        public event EventHandler<LayerProcessFailedEventArgs> LayerProcessFailed
        {
            add
            {
                EventHandler<LayerProcessFailedEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessFailed;
                    wanted = (EventHandler<LayerProcessFailedEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessFailedEventArgs>>(ref this.layerProcessFailed, wanted, original));
            }
            remove
            {
                EventHandler<LayerProcessFailedEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessFailed;
                    wanted = (EventHandler<LayerProcessFailedEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessFailedEventArgs>>(ref this.layerProcessFailed, wanted, original));
            }
        }

        /// <summary>
        /// Raised on the failing layer worker just before teardown of the whole process is queued.
        /// </summary>
        private void RaiseLayerProcessFailed(object sender, LayerProcessFailedEventArgs e)
        {
            if (this.layerProcessFailed != null)
            {
                this.layerProcessFailed(sender, e);
            }
        }

        /// <summary>
        /// Occurs when layer process is aborted.
        /// </summary>
        public event EventHandler<LayerProcessEventArgs> LayerProcessAborted
        {
            add
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessAborted;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessAborted, wanted, original));
            }
            remove
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessAborted;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessAborted, wanted, original));
            }
        }

        /// <summary>
        /// Raised when a layer worker receives a ThreadAbortException.
        /// </summary>
        private void RaiseLayerProcessAborted(object sender, LayerProcessEventArgs e)
        {
            if (this.layerProcessAborted != null)
            {
                this.layerProcessAborted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when layer process is finished.
        /// </summary>
        public event EventHandler<LayerProcessEventArgs> LayerProcessFinished
        {
            add
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessFinished;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Combine(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessFinished, wanted, original));
            }
            remove
            {
                EventHandler<LayerProcessEventArgs> original, wanted;
                do
                {
                    original = this.layerProcessFinished;
                    wanted = (EventHandler<LayerProcessEventArgs>)Delegate.Remove(original, value);
                } while (original != Interlocked.CompareExchange<EventHandler<LayerProcessEventArgs>>(ref this.layerProcessFinished, wanted, original));
            }
        }

        /// <summary>
        /// Raised from InsertIntoResultList in layer order, on whichever worker filled the gap,
        /// which may not be the one that drew this layer.
        /// </summary>
        private void RaiseLayerProcessFinished(object sender, LayerProcessEventArgs e)
        {
            if (this.layerProcessFinished != null)
            {
                this.layerProcessFinished(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the amount of threads that is used to process.
        /// </summary>
        /// <value>
        /// The default value is 1. Minimum value is 1. Maximum value is 32.
        /// </value>
        public int TotalThreads
        {
            get
            {
                return this.totalThreads;
            }
            set
            {
                // Clamped rather than rejected: 0 becomes 1 and 50 becomes 32. The value is read
                // when a page's layer queue is created, so a change takes effect from the next
                // page on.
                this.totalThreads = Math.Max(Math.Min(value, 32), 1);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ThreadPriority"/> that is used to process.
        /// </summary>
        /// <value>
        /// The default value is <see cref="ThreadPriority.Normal"/>.
        /// </value>
        public ThreadPriority ProcessPriority
        {
            get
            {
                return this.processPriority;
            }
            set
            {
                // Read as each layer is enqueued, so a change during a run affects only layers
                // queued later.
                this.processPriority = value;
            }
        }

        /// <summary>
        /// Gets the current <see cref="ProcessStates"/> of the auto designer process.
        /// </summary>
        /// <value>Default value is <see cref="ProcessStates.Idle"/>.</value>
        public ProcessStates State
        {
            get
            {
                return this.state;
            }
        }

        /// <summary>
        /// Gets or sets the treshold for caching result layers in milliseconds.
        /// </summary>
        /// <value>
        /// Minimal value is -1 (milliseconds), meaning result layers are cached regardless the timespan it took to process the layer.
        /// Default value is 250. A value of 250 means that only result layers are cached when it took more than 250 milliseconds to
        /// process it. A value of 0 means result layers are cached for every layer processed.
        /// </value>
        public int CachingThreshold
        {
            get
            {
                return this.cachingThreshold;
            }
            set
            {
                // Not validated. -1 skips the time check, and any other value is a strict lower
                // bound on the elapsed milliseconds measured in InsertIntoResultList.
                this.cachingThreshold = value;
            }
        }

        /// <summary>
        /// Executes the auto design process for all pages using the given parameters.
        /// </summary>
        /// <param name="plugin">The plugin instance.</param>
        /// <param name="pages">The template page collection.</param>
        /// <param name="parameters">The auto design plugin parameters.</param>
        /// <exception cref="ArgumentNullException">If either <paramref name="plugin"/> or <paramref name="pages"/> is null.</exception>
        public void ProcessAll(AutoDesignerPluginBase plugin, PagesContainer pages, PluginParameters parameters)
        {
            // Delegates with a scaling factor of 1.0.
            this.ProcessAll(plugin, pages, parameters, 1.0);
        }

        /// <summary>
        /// Executes the auto design process for all pages using the given parameters.
        /// </summary>
        /// <param name="plugin">The plugin instance.</param>
        /// <param name="pages">The template page collection.</param>
        /// <param name="parameters">The auto design plugin parameters.</param>
        /// <param name="scalingFactor">Factor by which the designed result is scaled.</param>
        /// <exception cref="ArgumentNullException">If either <paramref name="plugin"/> or <paramref name="pages"/> is null.</exception>
        public void ProcessAll(AutoDesignerPluginBase plugin, PagesContainer pages, PluginParameters parameters, double scalingFactor)
        {
            // Held for the whole setup so that two starts cannot interleave. Abort takes this same
            // lock again, which Monitor allows on the owning thread.
            lock (this.stateMachineLockObject)
            {
                // A running process is aborted, raising ProcessAborted, before the new one starts.
                if (this.state == ProcessStates.Running)
                {
                    this.Abort();
                }
                this.state = ProcessStates.Running;

                if (plugin == null)
                {
                    throw new ArgumentNullException("plugin", "Argument 'plugin' must not be null.");
                }
                else if (pages == null)
                {
                    throw new ArgumentNullException("pages", "Argument 'pages' must not be null.");
                }

                this.RaiseProcessStarted(this, EventArgs.Empty);

                // One context is shared by every page of the run. PageIndex holds the page total
                // that FinishPage compares pagesDone against; for example, three pages end the run
                // when pagesDone reaches 3.
                PageRenderContext args = new PageRenderContext()
                {
                    PageIndex = pages.Count,
                    DesignerPlugin = plugin,
                    PluginParameters = parameters,
                    ProcessParams = new ProcessParameters(plugin.TemplateGlobalParameters.SurfaceSize, scalingFactor)
                };
                try
                {
                    this.pagesDone = 0;
                    // One worker thread, so each queued PageProcessRoutine starts only after the
                    // previous one has waited for its layers.
                    this.pageQueueManager = new ThreadQueueManager(1);
                    foreach (Page item in pages)
                    {
                        // Each work item carries plugin, page, parameters and the shared context,
                        // which PageProcessRoutine reads back by position.
                        this.pageQueueManager.EnqueueThread(this.PageProcessRoutine, new object[] { plugin, item, parameters, args });
                    }
                    // With no page, no FinishPage would end the run.
                    if (pages.Count == 0)
                    {
                        this.state = ProcessStates.Idle;
                        this.RaiseProcessFinished(this, new AutoDesignerProcessEventArgs(args.PageBitmaps));
                    }
                }
                catch (Exception ex)
                {
                    // A ThreadAbortException is not reported as a failure.
                    if (!(ex is ThreadAbortException))
                    {
                        // false means a failure raises ProcessFailed instead of ProcessAborted.
                        this.InternalAbort(false);
                        this.RaiseProcessFailed(this, new AutoDesignerProcessFailedEventArgs(ex));
                    }
                }
            }
        }

        /// <summary>
        /// Executes auto design using the given page and parameters.
        /// </summary>
        /// <param name="plugin">The plugin instance.</param>
        /// <param name="page">The template page.</param>
        /// <param name="parameters">The auto design plugin parameters.</param>
        /// <exception cref="ArgumentNullException">If argument <paramref name="plugin"/> is null.</exception>
        public void ProcessPage(AutoDesignerPluginBase plugin, Page page, PluginParameters parameters)
        {
            this.ProcessPage(plugin, page, parameters, 1.0);
        }

        /// <summary>
        /// Executes auto design using the given page, parameters and scaling factor.
        /// </summary>
        /// <param name="plugin">The plugin instance.</param>
        /// <param name="page">The template page.</param>
        /// <param name="parameters">The auto design plugin parameters.</param>
        /// <param name="scalingFactor">Factor by which the designed result is scaled.</param>
        /// <exception cref="ArgumentNullException">If argument <paramref name="plugin"/> is null.</exception>
        public void ProcessPage(AutoDesignerPluginBase plugin, Page page, PluginParameters parameters, double scalingFactor)
        {
            // Same start sequence as ProcessAll, but without a page queue.
            lock (this.stateMachineLockObject)
            {
                if (this.state == ProcessStates.Running)
                {
                    this.Abort();
                }
                this.state = ProcessStates.Running;

                if (plugin == null)
                {
                    throw new ArgumentNullException("plugin", "Argument 'plugin' must not be null.");
                }

                this.RaiseProcessStarted(this, EventArgs.Empty);

                // PageIndex 1 makes this single page end the run in FinishPage.
                PageRenderContext args = new PageRenderContext()
                {
                    PluginParameters = parameters,
                    PageIndex = 1,
                    DesignerPlugin = plugin,
                    ProcessParams = new ProcessParameters(plugin.TemplateGlobalParameters.SurfaceSize, scalingFactor)
                };
                try
                {
                    this.pagesDone = 0;
                    // Runs on the caller's thread inside the state lock and only enqueues the
                    // layers, so it returns before they finish. A page without layers is finished,
                    // and ProcessFinished raised, before this returns. A null page fails at its
                    // first member access and is reported through ProcessFailed.
                    this.PageProcessDeleate(plugin, page, parameters, args);
                }
                catch (Exception ex)
                {
                    if (!(ex is ThreadAbortException))
                    {
                        this.InternalAbort(false);
                        this.RaiseProcessFailed(this, new AutoDesignerProcessFailedEventArgs(ex));
                    }
                }
            }
        }

        /// <summary>
        /// Tears down only a Running process. When the state is Idle or already Aborting it returns
        /// at once, so Abort, a failing worker and a new start may all call it.
        /// </summary>
        private void InternalAbort(bool raiseAbortEvent)
        {
            lock (this.stateMachineLockObject)
            {
                if (this.state != ProcessStates.Running)
                {
                    return;
                }
                // Set under the lock so that queued pages see a non-Running state and return
                // without starting.
                this.state = ProcessStates.Aborting;
            }

            // The layer queue is aborted first, then the pending results are dropped, then the
            // page queue is aborted. Each field is set to null so the next run creates fresh ones.
            if (this.layerQueueManager != null)
            {
                this.layerQueueManager.Abort(AbortMethods.Soft, true);
                this.layerQueueManager = null;
            }

            if (this.queuedResults != null)
            {
                this.queuedResults.Clear();
                this.queuedResults = null;
            }

            if (this.pageQueueManager != null)
            {
                this.pageQueueManager.Abort(AbortMethods.Soft, true);
                this.pageQueueManager = null;
            }

            // Counters are reset so the next run starts from zero.
            this.layersDone = 0;
            this.pagesDone = 0;
            this.state = ProcessStates.Idle;

            if (raiseAbortEvent)
            {
                this.RaiseProcessAborted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Aborts the running auto design process.
        /// </summary>
        public void Abort()
        {
            this.InternalAbort(true);
        }

        /// <summary>
        /// Composites layers strictly in index order, even though workers finish in any order. A
        /// result whose index is above layersDone waits in queuedResults; a result that fills the
        /// gap drains every consecutive waiting entry. Example with three layers finishing as 2, 0,
        /// 1: layer 2 waits; layer 0 is drawn and layersDone becomes 1, stopping at 2; layer 1 is
        /// drawn, then 2, layersDone reaches 3 and FinishPage runs.
        /// </summary>
        private void InsertIntoResultList(LayerProcessContext result, PageRenderContext args)
        {
            lock (this.layerDoneLockObject)
            {
                // SortedList.Add throws on a duplicate key. Indices are unique because
                // PageProcessDeleate numbers the layers once per page.
                this.queuedResults.Add(result.LayerIndex, result);
                if (result.LayerIndex <= this.layersDone)
                {
                    List<int> done = new List<int>();

                    foreach (KeyValuePair<int, LayerProcessContext> proc in this.queuedResults)
                    {
                        LayerProcessContext layerProcessor = proc.Value;
                        Layer layer = layerProcessor.Layer;
                        Page page = args.CurrentPage;
                        TargetSurface surface = layerProcessor.Surface;

                        // This is the first gap in the sequence; later entries stay queued until
                        // the missing layer arrives.
                        if (proc.Value.LayerIndex > this.layersDone)
                        {
                            break;
                        }

                        // Layer sucessfully processed
                        if (layerProcessor.Surface != null)
                        {
                            // Blend layer
                            if (proc.Value.Layer.BlendingParameters == null)
                            {
                                // Without blending parameters the surface is copied pixel for
                                // pixel, at its own size, to DrawingPoint through the page's
                                // Graphics. Otherwise ImageBlender writes into the page bitmap
                                // directly.
                                args.Graphics.DrawImage(surface.Surface, new Rectangle(surface.DrawingPoint, surface.Surface.Size), new Rectangle(Point.Empty, surface.Surface.Size), GraphicsUnit.Pixel);
                            }
                            else
                            {
                                ImageBlender.Blend(surface.Surface, args.PageBitmap, surface.DrawingPoint, (Rectangle[])null, proc.Value.Layer.BlendingParameters);
                            }

                            // Raised before caching, while the surface is still alive.
                            this.RaiseLayerProcessFinished(this, new LayerProcessEventArgs(page, layer, layerProcessor.LayerIndex, layerProcessor.Surface));

                            DateTime end = DateTime.Now;
                            // Elapsed time runs from StartTime, set after the cache lookup, until
                            // compositing, so it includes any wait for earlier layers. For
                            // example, a 100 ms draw that waited 200 ms for layer 0 measures 300
                            // ms and exceeds the default 250.
                            TimeSpan pdiff = new TimeSpan(end.Ticks - layerProcessor.StartTime.Ticks);

                            SaveLayerCacheEventArgs eventArgs = null;
                            if (this.cachingThreshold == -1 || pdiff.TotalMilliseconds > this.cachingThreshold)
                            {
                                eventArgs = new SaveLayerCacheEventArgs(layer, layerProcessor.Surface);
                                this.RaiseTrySavingLayerToCache(this, eventArgs);
                            }

                            // If layer was cached skip disposing.
                            if (!layerProcessor.WasCached)
                            {
                                // A cached surface belongs to the cache, and a surface whose save
                                // handler set Saved belongs to that handler. Any other surface is
                                // disposed here once it has been composited.
                                if (eventArgs == null || !eventArgs.Saved)
                                {
                                    layerProcessor.Surface.Surface.Dispose();
                                    layerProcessor.Surface = null;
                                }
                            }
                        }

                        // Hidden layers with a null surface reach here too, so every index is
                        // counted and the page can finish.
                        done.Add(layerProcessor.LayerIndex);
                        this.layersDone++;
                    }

                    // Removal waits until after the loop because a SortedList cannot be changed
                    // while it is enumerated.
                    foreach (int index in done)
                    {
                        this.queuedResults.Remove(index);
                    }

                    // Called while layerDoneLockObject is held, so FinishPage takes
                    // pageDoneLockObject inside it.
                    if (this.layersDone == args.CurrentPage.Layers.Count)
                    {
                        this.FinishPage(args);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the page queue's single worker. The parameters are read back from the positions
        /// in which ProcessAll stored them.
        /// </summary>
        private void PageProcessRoutine(QueuedThreadState state)
        {
            AutoDesignerPluginBase plugin = state.Parameters[0] as AutoDesignerPluginBase;
            Page page = state.Parameters[1] as Page;
            PluginParameters parameters = state.Parameters[2] as PluginParameters;
            PageRenderContext arguments = state.Parameters[3] as PageRenderContext;

            try
            {
                // A page queued behind an abort is not started.
                if (this.state != ProcessStates.Running)
                {
                    return;
                }
                this.PageProcessDeleate(plugin, page, parameters, arguments);
                // The next page reuses the shared context, result list and layer counter, so
                // this page's layers must all be done before the routine returns.
                ThreadQueueManager layers = this.layerQueueManager;
                // The field is copied first because InternalAbort may set it to null between the
                // check and the wait.
                if (layers != null)
                {
                    layers.WaitUntilAllThreadsCompleted();
                }
            }
            catch (Exception ex)
            {
                if (!(ex is ThreadAbortException))
                {
                    // Failure handling is queued to the thread pool rather than run on this queue
                    // worker, and InternalAbort then aborts both queues from there.
                    this.ThreadAbort(ex, arguments);
                }
            }
        }

        /// <summary>
        /// Puts a fresh 32-bit ARGB bitmap and its Graphics for the page into the shared context,
        /// then queues one work item per layer and returns without waiting for them. Layer indices
        /// follow the enumeration order of page.Layers, and that order, not finish order, decides
        /// which layer is painted over which.
        /// </summary>
        private void PageProcessDeleate(AutoDesignerPluginBase plugin, Page page, PluginParameters parameters, PageRenderContext args)
        {
            Size surfaceSize = args.ProcessParams.ScaledSurfaceSize;
            Bitmap designedResult = new Bitmap(surfaceSize.Width, surfaceSize.Height, PixelFormat.Format32bppArgb);
            Graphics graphics = Graphics.FromImage(designedResult);

            // Stored in the shared context, which the next page overwrites; PageProcessRoutine
            // waits for the layers so that this cannot happen too early.
            args.PageBitmap = designedResult;
            args.Graphics = graphics;

            args.CurrentPage = page;

            if (page.Layers != null && page.Layers.Count > 0)
            {
                // The result list and counter are recreated for each page, so indices restart at
                // 0.
                this.queuedResults = new SortedList<int, LayerProcessContext>();
                this.layersDone = 0;

                // A new layer queue for each page, sized by TotalThreads at this moment.
                this.layerQueueManager = new ThreadQueueManager(this.totalThreads);
                IEnumerator<KeyValuePair<string, Layer>> enumerator = page.Layers.GetEnumerator();
                enumerator.Reset();

                int layerIndex = 0;
                while (enumerator.MoveNext())
                {
                    Layer layer = enumerator.Current.Value;
                    LayerProcessContext layerProcessor = new LayerProcessContext();

                    layerProcessor.Layer = layer;
                    layerProcessor.LayerIndex = layerIndex;
                    layerProcessor.Arguments = args;

                    // Each worker resolves a linked configuration, then loads or draws the layer
                    // if it is visible, and reports to InsertIntoResultList unless it throws.
                    this.layerQueueManager.EnqueueThread((QueuedThreadState state) =>
                    {
                        LayerProcessContext lp = state.Parameters[0] as LayerProcessContext;
                        PageRenderContext currentargs = lp.Arguments;

                        try
                        {
                            Layer layer2 = lp.Layer;

                            ItemConfiguration conf = layer2.Configuration;
                            // A ConfigurationLink is replaced by its target before it is handed to
                            // the plugin.
                            if (conf is ConfigurationLink)
                            {
                                conf = (conf as ConfigurationLink).Link;
                            }

                            // A hidden layer, or one whose dependencies are not visible, keeps its
                            // surface unset and is still handed on so the page can complete.
                            if (layer2.Visible && (layer2.DependsOn == null || layer2.DependsOn.DependenciesVisible))
                            {
                                Page cpage = currentargs.CurrentPage;
                                ItemConfiguration globallink = conf;

                                this.RaiseLayerProcessStarted(this, new LayerProcessEventArgs(cpage, layer2, lp.LayerIndex, lp.Surface));

                                // Load layer from cache.
                                CachedLayerEventArgs cacheArgs = new CachedLayerEventArgs(layer2);
                                // Handlers run before StartTime is taken, so time spent in the
                                // lookup is not measured.
                                this.RaiseRequestLayerFromCache(this, cacheArgs);

                                lp.StartTime = DateTime.Now;

                                if (cacheArgs.CachedResult != null)
                                {
                                    lp.Surface = cacheArgs.CachedResult;
                                    lp.WasCached = true;
                                }
                                else
                                {
                                    // The plugin builds a per-process configuration from the page,
                                    // the layer, the parameters and the resolved configuration,
                                    // and the layer's item draws with it.
                                    lp.Surface = lp.Layer.Item.Draw(cpage, currentargs.DesignerPlugin.GetPerProcessLayerConfiguration(cpage, layer2, currentargs.PluginParameters, globallink, currentargs.ProcessParams), currentargs.DesignerPlugin.TemplateGlobalParameters, currentargs.ProcessParams);

                                    lp.WasCached = false;
                                }
                            }

                            // The outer context passed here is the same object as lp.Arguments.
                            this.InsertIntoResultList(lp, args);
                        }
                        catch (Exception ex)
                        {
                            // Any other exception reports the layer failure and queues teardown of
                            // the whole process. The layer is not inserted, so its page cannot
                            // finish on its own.
                            if (!(ex is ThreadAbortException))
                            {
                                this.RaiseLayerProcessFailed(this, new LayerProcessFailedEventArgs(ex, args.CurrentPage, lp.Layer, lp.LayerIndex, lp.Surface));
                                this.ThreadAbort(ex, args);
                            }
                            else
                            {
                                this.RaiseLayerProcessAborted(this, new LayerProcessEventArgs(args.CurrentPage, lp.Layer, lp.LayerIndex, lp.Surface));
                            }
                        }
                        finally
                        {
                            // Runs after success, failure and abort alike. The layer's own
                            // Configuration (not the link target) and its Item are disposed if
                            // they are disposable, so a later pass over the same layer objects
                            // finds them disposed.
                            if (lp != null && lp.Layer != null)
                            {
                                if (lp.Layer.Configuration != null && lp.Layer.Configuration is IDisposable)
                                {
                                    (lp.Layer.Configuration as IDisposable).Dispose();
                                }
                                if (lp.Layer.Item != null && lp.Layer.Item is IDisposable)
                                {
                                    (lp.Layer.Item as IDisposable).Dispose();
                                }
                            }
                        }
                    }, this.processPriority, new object[] { layerProcessor });
                    layerIndex++;
                }
            }
            else
            {
                // With no layer to drain, nothing else would finish the page.
                this.FinishPage(args);
            }
        }

        /// <summary>
        /// Counts the page, releases its Graphics, stamps the template's print resolution on the
        /// bitmap and records it under its page. The run ends when pagesDone equals the context's
        /// PageIndex, for example at page 3 of 3 in a three-page ProcessAll.
        /// </summary>
        private void FinishPage(PageRenderContext args)
        {
            TemplateGlobalParameters globalParameters;
            lock (this.pageDoneLockObject)
            {
                this.pagesDone++;

                // Only the Graphics is disposed; the bitmap stays in PageBitmaps for the
                // ProcessFinished handlers.
                args.Graphics.Dispose();

                globalParameters = args.DesignerPlugin.TemplateGlobalParameters;

                args.PageBitmap.SetResolution(globalParameters.PrintSetting.Dpi.HorizontalResolution, globalParameters.PrintSetting.Dpi.VerticalResolution);
                args.PageBitmaps.Add(args.CurrentPage, args.PageBitmap);

                if (this.pagesDone == args.PageIndex)
                {
                    // The run returns to Idle after the last page and before ProcessFinished, so
                    // a new run started from a handler is not reset afterwards.
                    this.state = ProcessStates.Idle;
                    this.RaiseProcessFinished(this, new AutoDesignerProcessEventArgs(args.PageBitmaps));
                }
            }
        }

        /// <summary>
        /// Packs the exception and the context into an array and queues InternalThreadAbort on the
        /// thread pool, so the failing worker returns without running the teardown itself.
        /// </summary>
        private void ThreadAbort(Exception e, PageRenderContext args)
        {
            Object[] info = new Object[2] { e, args };
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.InternalThreadAbort), info);
        }

        /// <summary>
        /// InternalAbort(false) does nothing if the state is no longer Running, but ProcessFailed
        /// is raised regardless with the original exception.
        /// </summary>
        private void InternalThreadAbort(Object state)
        {
            Object[] info = state as Object[];
            this.InternalAbort(false);
            this.RaiseProcessFailed(this, new AutoDesignerProcessFailedEventArgs(info[0] as Exception));
        }
    }
}
