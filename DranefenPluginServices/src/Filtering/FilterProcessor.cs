using System;
using System.Drawing;
using System.Threading;
using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Filtering;

namespace Dranefen.PluginServices.Filtering
{
	/// <summary>
	/// Provides filter processing support for filtering plugins that run in multiple threads.
	/// </summary>
	/// <preliminary/>
	public sealed class FilterProcessor
	{
		#region Multi Thread Code

        private sealed class PartWorker : ProcessJob
        {
            private PartDetails part;

            public PartWorker(PartDetails part, FilterContext context, ProcessArguments args)
                : base(context, args)
            {
                this.part = part;
            }

            public PartDetails GetPart() {
                return this.part;
            }

            public void SetPart(PartDetails part) {
                this.part = part;
            }
        }

        private class ProcessJob
        {
            private FilterContext context;
            private ProcessArguments args;

            public ProcessJob(FilterContext context, ProcessArguments args) {
                this.context = context;
                this.args = args;
            }

            public ProcessArguments GetArguments() {
                return this.args;
            }

            public FilterContext GetContext() {
                return this.context;
            }
        }

        /// <summary>
        /// Represents a class that is used to track which processing threads have completed.
        /// </summary>
        /// <preliminary/>
        /// <hidden/>
        private sealed class CompletionTracker 
        {
            int counter;
            bool[] thredsComplete;
            public CompletionTracker(int threadCount) {
                counter = threadCount;
                thredsComplete = new bool[threadCount];
            }

            public int GetCount() {
                return this.counter;
            }

            public void SetCount(int count) {
                this.counter = count;
            }

            public void MarkDone(int thread) {
                this.thredsComplete[thread] = true;
            }

            public bool IsDone(int thread) {
                return this.thredsComplete[thread];
            }
        }

        private sealed class PartDetails : IProcessedPartDetails
        {
            private long completedPixels;
            private int id;
            private int[] partTop;
            private int[] partBottom;

            public PartDetails(int partCount, int id) {
                this.partTop = new int[partCount];
                this.partBottom = new int[partCount];
                this.id = id;
            }

            public long CompletedPixels {
                get { return this.completedPixels; }
                set { this.completedPixels = value; }
            }

            public int[] PartTop {
                get { return this.partTop; }
            }

            public int[] PartBottom {
                get { return this.partBottom; }
            }

            public int ID {
                get { return this.id; }
            }

            public void SetId(int id) {
                this.id = id;
            }
        }

        private sealed class FilterContext
        {
            private Surface sourceCopy;
            private Surface surface;
            private FilteringPluginBase filter;
            private PluginParameters parameters;

            public FilterContext(Surface sourceCopy, Surface surface, FilteringPluginBase filter, PluginParameters parameters) {
                this.sourceCopy = sourceCopy;
                this.surface = surface;
                this.filter = filter;
                this.parameters = parameters;
            }

            public FilteringPluginBase GetFilter() {
                return this.filter;
            }

            public void SetFilter(FilteringPluginBase filter) {
                this.filter = filter;
            }

            public Surface GetSurface() {
                return this.surface;
            }

            public Surface GetSourceCopy() {
                return this.sourceCopy;
            }

            public PluginParameters GetParameters() {
                return this.parameters;
            }
        }
        #endregion

        #region Multi Thread Finished Events

		/// <summary>
		/// Provides information about the progress of the filtering.
		/// </summary>
		/// <preliminary/>
		public event EventHandler<ProgressEventArgs> FilterProgress;

		/// <summary>
		/// Occurs when the asynchronous filtering operation has completed.
		/// </summary>
		/// <preliminary/>
		public event EventHandler FilterCompleted;

		/// <summary>
		/// Occurs before the process creates threads and begins excecuting.
		/// </summary>
		/// <preliminary/>
		public event EventHandler FilterStarted;

		/// <summary>
		/// Occurs after the threads are created and before the plugin prepares for processing.
		/// </summary>
		/// <preliminary/>
		public event EventHandler FilterInitializing;

		/// <summary>
		/// Occurs when a filter is manually aborted.
		/// </summary>
		/// <preliminary/>
		public event EventHandler FilterAborted;

		/// <summary>
		/// Occurs after the filter is complete and before it has been merged
		/// with the current image.
		/// </summary>
		/// <preliminary/>
		public event EventHandler FilterFinalizing;

        #endregion

		/// <summary>
		/// Creates a new instance of the <see cref="FilterProcessor"/> class.
		/// </summary>
		/// <preliminary/>
		public FilterProcessor()
		{
			DefaultConstructor();
        }
		/// <summary>
		/// Creates a new instance of the <see cref="FilterProcessor"/> class.
		/// </summary>
		/// <param name="image">The image that is to be proccessed.</param>
		/// <preliminary/>
		public FilterProcessor(Bitmap image)
		{
			DefaultConstructor();
			bitmap = image;
		}
		
		private void DefaultConstructor() {
			try {
				// The thread count is the processor count, clamped to the range 1 to 32.
				totalThreads = Math.Min(Math.Max(Environment.ProcessorCount, 1), 32);
			}
			catch {
				totalThreads = 1;
			}

		}
		
		/// <summary>
		/// Loads an image that is to be filtered.
		/// </summary>
		/// <param name="image">The image that is to be loaded.</param>
		/// <preliminary/>
		public void LoadImage(Bitmap image)
		{
			bitmap = image;
		}
		
		#region Raise Event Functions

		private PartDetails[] filterProcessThreads;

		private void OnFilterProgress(object sender, ProgressEventArgs e)
		{
			if (FilterProgress != null)
				FilterProgress(sender,e);
		}
		private void OnFilterStarted(object sender, EventArgs e)
		{
			if (FilterStarted != null)
				FilterStarted(sender,e);
		}
		private void OnFilterInitializing(object sender, EventArgs e)
		{
			if (FilterInitializing != null)
				FilterInitializing(sender,e);
		}
		private void OnFilterFinalizing(object sender, EventArgs e)
		{
			if (FilterFinalizing != null)
				FilterFinalizing(this, e);
		}
		private void OnFilterCompleted(object sender, EventArgs e)
		{
			if (FilterCompleted != null)
				FilterCompleted(sender,e);
		}
		private void OnFilterAborted(object sender, EventArgs e)
		{
			if (FilterAborted != null)
				FilterAborted(sender,e);
		}
		#endregion

		#region Public Properties

        /// <summary>
        /// Gets the image that is being processed.
        /// </summary>
        /// <value>A <see cref="Bitmap"/> representing the image being processed.</value>
        /// <preliminary/>
        public Bitmap Bitmap
		{
			get { return this.bitmap; }
		}


		/// <summary>
		/// Gets or sets a value which determines if the image is restored when the filter is aborted.
		/// </summary>
		/// <value>A value which determines if the image is restored</value>
		/// <preliminary/>
		public bool AutoBackup {
			get { return this.autoBackup; }
			set {
				// This setting can be changed only while idle; otherwise an exception is thrown.
				if (currentState == ProcessStates.Idle)
					autoBackup = value;
				else
					throw new Exception("Can not change auto-save while filter is running.");
			}
		}

		/// <summary>
		/// Gets or sets a value which determines if the filter processor should use multiple processor threads or a single thread wait for the process to complete.
		/// </summary>
		/// <value>A value which determines if the process is to use multi-threading.</value>
		/// <preliminary/>
		public bool EnableMultiThreadingOnWait {
			get { return this.enableMultiThreading; }
			set { enableMultiThreading = value; }
		}

		/// <summary>
		/// Gets or sets the interval when the process updates.
		/// </summary>
		/// <value>The interval in milliseconds whn the process updates.</value>
		/// <preliminary/>
		public int UpdateInterval {
			get { return this.updateInterval; }
			set { updateInterval = value; }
		}

        /// <summary>
        /// Gets a value which determines if the process is running, idle, or in the process of aborting.
        /// </summary>
        /// <value>The current operation of the filter processor.</value>
		/// <preliminary/>
		public Dranefen.PluginsInterface.Filtering.ProcessStates FilterState {
			get { return this.currentState; }
		}


        /// <summary>
        /// Gets the number of threads that are created when running in multi-threaded mode.
        /// </summary>
        /// <value>The total number of threads.</value>
        /// <preliminary/>
        public int TotalThreads {
			get { return this.totalThreads; }
			set {
				// Changing the thread count while a run is active would not match the arrays
				// already sized for it, so it is only allowed while idle.
				if (currentState == ProcessStates.Idle)
					totalThreads = value;
				else
					throw new Exception("Can not change total threads while filter is running.");
			}
		}

        /// <summary>
        /// Gets ot sets the process thread priority to use when running in mult-
        /// threaded mode.
        /// </summary>
        /// <value>The <see cref="T:System.Threading.ThreadPriority" /> for the processing
        /// threads.</value>
        /// <preliminary/>
        public ThreadPriority Priority {
			get { return this.threadPriority; }
			set {
				threadPriority = value;
				// The new priority is applied to threads that are already running, as well as to
				// threads created later.
				if (currentState != ProcessStates.Idle)
					if (this.filterThreads != null)
						for(int x=0; x<this.filterThreads.Length; x++)
							if (filterThreads[x] != null)
								filterThreads[x].Priority = this.threadPriority;
			}
		}

		/// <summary>
		/// Gets or sets a value which determines if the progress should be updated
		/// at the frequency specified by the <see cref="UpdateInterval"/>.
		/// </summary>
		/// <value>A value which determines if the progress should be updated.</value>
		/// <preliminary/>
		public bool UpdateProgress {
			get { return this.updateProgress; }
			set { updateProgress = value; }
		}
		#endregion
		
		#region Run Thread
		private void WorkingSurfaceToDisplaySurface(Surface workingSurface, Surface displaySurface)
		{
            // A surface is drawn only when both surfaces exist and are Ready. Otherwise this does
            // nothing.
            if (workingSurface != null && workingSurface.Ready && displaySurface !=  null)
                if (displaySurface.Ready)
					displaySurface.DrawSurface(workingSurface);
		}
		private void ProcessThread(object arguments)
		{
            PartWorker multiThreadConfig;

            // if the processor is not in running mode, then abort.
			if (currentState != ProcessStates.Running) return;

            try {
                multiThreadConfig = (PartWorker)arguments;

                multiThreadConfig.GetContext().GetFilter().Process(multiThreadConfig.GetContext().GetSourceCopy(), multiThreadConfig.GetContext().GetSurface(), multiThreadConfig.GetContext().GetParameters(), multiThreadConfig.GetArguments(), multiThreadConfig.GetPart());

                // The part ID is the thread's index, assigned when its PartDetails is built, so it
                // also serves as the slot in the completion tracker.
                waitData.MarkDone(multiThreadConfig.GetPart().ID);

                // The lock makes the all-done check and FinishBlock run as a unit. Without it, two
                // threads that finish at the same moment could both see every slot done, and
                // finalizing and completion would run twice.
                lock (eventLock)
                {
                    bool done = true;

                    for (int t = 0; t < waitData.GetCount(); t++)
                        done &= waitData.IsDone(t);

                    if (done)
                    {
                        // Only the thread that finds every slot marked runs finalizing and raises
                        // FilterCompleted. It does so on that worker thread, not on the thread
                        // that called Apply.
                        FinishBlock(multiThreadConfig);
                        OnFilterCompleted(this, EventArgs.Empty);
                    }
                }
            } catch (Exception ex) {
                // A thread aborted by Abort lands here with a ThreadAbortException, and calling
                // Abort again from it must be avoided. Any other failure in the filter aborts the
                // whole run.
                if (!(ex is ThreadAbortException))
                    Abort();
            }
		}
		private void FinishBlock(ProcessJob arguments)
		{

			// methodLock keeps finalizing from running at the same time from Abort and from a
			// finishing worker.
			lock (methodLock) {
				if (progressTimer != null)
					progressTimer.Dispose();

				OnFilterFinalizing(this, EventArgs.Empty);

				// PostProcess always runs, even after an abort, before the surfaces are freed.
				arguments.GetContext().GetFilter().PostProcess(arguments.GetContext().GetSourceCopy(), arguments.GetContext().GetSurface(), arguments.GetContext().GetParameters(), arguments.GetArguments());
				if (arguments.GetContext().GetSourceCopy() != null)
					arguments.GetContext().GetSourceCopy().Dispose();
				if (arguments.GetContext().GetSurface() != null)
					arguments.GetContext().GetSurface().ReleaseSurface();

				// Setting the event releases an Apply call that is waiting on a multi-threaded
				// run.
				manualResetEvent.Set();
				currentState = ProcessStates.Idle;
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Aborts filtering and sets the state to idle.
		/// </summary>
		/// <preliminary/>
		public void Abort()
		{
			lock (abortLock) {
				// The check and the state change are made together under abortLock, so only one
				// caller carries out the abort. Any later caller returns without doing anything.
				if (currentState != ProcessStates.Running) return;
				currentState = ProcessStates.Aborting;
			}
			if (progressTimer != null) 
				progressTimer.Dispose();
			if (filterThreads != null)
			{
				for (int x = 0; x < this.multiThreadCount; x++)
					if (this.filterThreads[x] != Thread.CurrentThread && filterThreads[x] != null && filterThreads[x].IsAlive)
						filterThreads[x].Abort();
				// All threads are told to abort first and only then joined, so they wind down in
				// parallel rather than one after another.
				for (int x = 0; x < this.multiThreadCount; x++)
					if (this.filterThreads[x] != Thread.CurrentThread && filterThreads[x] != null && filterThreads[x].IsAlive)
						filterThreads[x].Join();
			}
			if (this.filterThreads != null)
			{
				for(int x = 0; x < this.multiThreadCount; x++)
					filterThreads[x] = null;
				filterThreads = null;
			}
			// The read-only source copy is drawn back over the display surface. This happens only
			// when the filter required a source copy; otherwise that surface is null and nothing
			// is restored.
			if (autoBackup)
				WorkingSurfaceToDisplaySurface(this.threadArguments.GetContext().GetSourceCopy(), this.threadArguments.GetContext().GetSurface());
			// FinishBlock still runs PostProcess, disposes the source copy and releases the
			// surface, and it sets the state back to Idle.
			FinishBlock(this.threadArguments);
			// The set releases a caller blocked in WaitOne inside Apply.
			manualResetEvent.Set();
			currentState = ProcessStates.Idle;
			OnFilterAborted(this, EventArgs.Empty);
		}

		/// <summary>
		/// Applies the specified filtering plugin to the image beig proccessed.
		/// </summary>
		/// <param name="filter">The filter to use.</param>
		/// <param name="parameters">The parameters to pass to the filter.</param>
		/// <param name="wait"><b>true</b> if the filter processor should wait for the filter to complete; otherwise, <b>false</b>.</param>
		/// <preliminary/>
		public void Apply(FilteringPluginBase filter, PluginParameters parameters, bool wait)
		{
			// This uses the whole image as the single filtered region.
			this.Apply(filter, parameters, new Rectangle[] { new Rectangle(0, 0, bitmap.Width, bitmap.Height) }, wait);
		}

		/// <summary>
		/// Applies the specified filtering plugin to the image beig proccessed.
		/// </summary>
		/// <param name="filter">The filter to use.</param>
		/// <param name="parameters">The parameters to pass to the filter.</param>
		/// <param name="bounds">The boundries of the filtered part of the image.</param>
		/// <param name="wait"><b>true</b> if the filter processor should wait for the filter to complete; otherwise, <b>false</b>.</param>
		/// <preliminary/>
		public void Apply(FilteringPluginBase filter, PluginParameters parameters, Rectangle bounds, bool wait)
		{
			this.Apply(filter, parameters, new Rectangle[] { bounds }, wait);
		}

		/// <summary>
		/// Applies the specified filtering plugin to the image beig proccessed.
		/// </summary>
		/// <param name="filter">The filter to use.</param>
		/// <param name="parameters">The parameters to pass to the filter.</param>
		/// <param name="filterBounds">The boundries of the filtered part of the image.</param>
		/// <param name="wait"><b>true</b> if the filter processor should wait for the filter to complete; otherwise, <b>false</b>.</param>
		/// <preliminary/>
		public void Apply(FilteringPluginBase filter, PluginParameters parameters, Rectangle[] filterBounds, bool wait)
		{
			// abortLock is held while the run is set up. A waiting Apply releases it while it
			// waits, so Abort can run from a worker or another thread until the run ends.
			lock (abortLock)
			{
                try
                {
				    // Abort takes abortLock again. This is allowed because Monitor locks are
				    // re-entrant on the same thread.
				    if (currentState == ProcessStates.Running)
					    Abort();

				    currentState = ProcessStates.Running;
				    OnFilterStarted(this, EventArgs.Empty);

				    // set the default rectangle in case it does not support region filtering.
				    if (!filter.SupportsRegionFiltering || filterBounds == null || filterBounds.Length == 0)
					    filterBounds = new Rectangle[] { new Rectangle(0, 0, bitmap.Width, bitmap.Height) };

				    // enable multi threading if the plugin supports it and if it is being processed in the background.
				    bool useMultiThreading = bitmap.Width >= 32 && bitmap.Height >= 32 && ((filter.MultiThreaded && ((wait && this.enableMultiThreading && this.totalThreads > 1) || !wait)));
				    // get the number of threads the process will use to process the filter.
				    this.multiThreadCount = useMultiThreading ? this.totalThreads : 1;

				    // A waiting run on a single thread executes on the calling thread. No
				    // CompletionTracker or worker threads are created for it, and waitData and
				    // filterThreads keep the values left by the previous run.
				    bool waiting = wait && multiThreadCount == 1;

				    Rectangle boundingBox;

				    // fix the filter boundries.
				    ImagingHelpers.FixImageBoundries(bitmap, filterBounds);
				    // load the default parameters if no parameters are passed to the process.
				    if (parameters == null) parameters = filter.DefaultParameters;
				    // set the process arguments.
				    ProcessArguments args = new ProcessArguments(filterBounds, this.multiThreadCount);
				    // get the bounding box of all the rectangles.
				    boundingBox = ImagingHelpers.GetBoundingBox(filterBounds);
				    // create a surface to be processed.
				    Surface displaySurface = new Surface(bitmap, boundingBox);
				    // create a readonly surface to be used as an underlay for filters that need it.
				    Surface processSurface = filter.RequiresSourceCopy ? displaySurface.CloneAsReadOnly() : null;
				    // set the job arguments.
				    FilterContext context = new FilterContext(processSurface, displaySurface, filter, parameters);
				    this.threadArguments = new ProcessJob(context, args);

				    // count the total pixels in the list of all boundries.
				    long totalPixels = 0;
				    for (int x = 0; x < filterBounds.Length; x++)
					    totalPixels += filterBounds[x].Width * filterBounds[x].Height;

				    // clean up existing timer
				    if (progressTimer != null) progressTimer.Dispose();

				    // create the completion tracker and the threads when processing in the background.
				    if (!waiting)
				    {
					    waitData = new CompletionTracker(this.multiThreadCount);
					    filterThreads = new Thread[this.multiThreadCount];
				    }

				    int blockWidth;
				    Thread thread;

				    if (useMultiThreading) {
					    // create an array of part details for each thread.
					    filterProcessThreads = new PartDetails[this.multiThreadCount];

					    // spread the blocks throughout the thread process list.
					    for(int x = 0; x < this.multiThreadCount; x++)
					    {
						    filterProcessThreads[x] = new PartDetails(filterBounds.Length, x);
						    // handle splitting multiple rectangles over threads
						    for(int y = 0; y < filterBounds.Length; y++)
						    {
							    // This value is the region's height in rows, even though the
							    // variable is named for a width. The split is always by rows, and
							    // every thread gets one slice of every rectangle.
							    blockWidth = filterBounds[y].Height;
							    // Each thread gets an equal slice of the region's rows, rounded
							    // down, starting at its Top. For example, a region with Top 10 and
							    // Height 100 split over 3 threads gives 33 rows per slice, so the
							    // slices start at rows 10, 43 and 76.
							    filterProcessThreads[x].PartTop[y] = filterBounds[y].Top + x * (blockWidth / this.multiThreadCount);
							    // The last thread always runs to the region's Bottom, so the rows
							    // lost to integer division go to it. In the 100-row, 3-thread
							    // example it covers rows 76 to 110, which is 34 rows.
							    if (x == this.multiThreadCount - 1)
								    filterProcessThreads[x].PartBottom[y] = filterBounds[y].Bottom;
							    else
								    filterProcessThreads[x].PartBottom[y] = filterBounds[y].Top + (x + 1) * (blockWidth / this.multiThreadCount);
						    }

						    this.filterThreads[x] = thread = new Thread(new ParameterizedThreadStart(ProcessThread));
						    thread.Priority = threadPriority;
					    }
				    } else {
					    filterProcessThreads = new PartDetails[1];

					    // set the part details to the first block.
					    filterProcessThreads[0] = new PartDetails(filterBounds.Length, 0);

					    // spread the blocks throughout the thread process list.
					    for (int x = 0; x < filterBounds.Length; x++)
					    {
						    filterProcessThreads[0].PartTop[x] = filterBounds[x].Top;
						    filterProcessThreads[0].PartBottom[x] = filterBounds[x].Bottom;
					    }

					    if (!waiting)
					    {
						    this.filterThreads = new Thread[1];
						    this.filterThreads[0] = thread = new Thread(new ParameterizedThreadStart(ProcessThread));
						    thread.Priority= threadPriority;
					    }
				    }

				    OnFilterInitializing(this, EventArgs.Empty);
				    filter.PreProcess(processSurface, displaySurface, parameters, args);
				    // fire event for periodic updates if specified.
				    if (this.updateProgress)
					    progressTimer = new Timer((object state) =>
				      {
						    long completed = 0;
						    for(int x = 0; x < multiThreadCount; x++)
							    completed += filterProcessThreads[x].CompletedPixels;
						    OnFilterProgress(this, new ProgressEventArgs(completed, (long)state));
					    }, totalPixels, 0, this.updateInterval);
				    if (!waiting)
				    {
					    if (wait)
						    manualResetEvent.Reset();
					    for (int x = 0; x < this.multiThreadCount; x++)
						    filterThreads[x].Start(new PartWorker(filterProcessThreads[x], context, this.threadArguments.GetArguments()));
					    if (wait) {
						    Monitor.Exit(abortLock);
						    try {
							    manualResetEvent.WaitOne();
						    } finally {
							    Monitor.Enter(abortLock);
						    }
					    }
				    } else {
					    try {
						    filter.Process(processSurface, displaySurface, parameters, this.threadArguments.GetArguments(), filterProcessThreads[0]);
					    } catch {
						    Abort();
						    throw;
					    }
					    FinishBlock(this.threadArguments);
					    OnFilterCompleted(this, EventArgs.Empty);
				    }
                } finally {
				    // The finally block resets the event so that the next Apply begins
				    // unsignalled, whether this run completed, threw or returned early.
				    manualResetEvent.Reset();
			    }
			}
		}
		/// <summary>
		/// Applies the specified plugin to the image.
		/// </summary>
		/// <param name="bitmap">The image to filter.</param>
		/// <param name="filter">The filter to apply.</param>
		/// <param name="parameters">The parameters to pass to the filter.</param>
		/// <preliminary/>
		public static void Apply(Bitmap bitmap, FilteringPluginBase filter, PluginParameters parameters)
		{
			Apply(bitmap, filter, parameters, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
		}

		/// <summary>
		/// Applies the specified plugin to the image.
		/// </summary>
		/// <param name="bitmap">The image to filter.</param>
		/// <param name="filter">The filter to apply.</param>
		/// <param name="parameters">The parameters to pass to the filter.</param>
		/// <param name="filterBounds">The portion of the image to be filtered.</param>
		/// <preliminary/>
		public static void Apply(Bitmap bitmap, FilteringPluginBase filter, PluginParameters parameters, Rectangle filterBounds)
		{
            Apply(bitmap, filter, parameters, new Rectangle[] { filterBounds });
		}

        /// <summary>
        /// Applies the specified plugin to the image.
        /// </summary>
        /// <param name="bitmap">The image to filter.</param>
        /// <param name="filter">The filter to apply.</param>
        /// <param name="parameters">The parameters to pass to the filter.</param>
        /// <param name="filterBounds">The portion of the image to be filtered.</param>
        /// <preliminary/>
		public static void Apply(Bitmap bitmap, FilteringPluginBase filter, PluginParameters parameters, Rectangle[] filterBounds)
		{
			// set the default rectangle in case it does not support region filtering.
			if (!filter.SupportsRegionFiltering || filterBounds == null || filterBounds.Length == 0)
				filterBounds = new Rectangle[] { new Rectangle(0, 0, bitmap.Width, bitmap.Height) };
			// fix the filter boundries.
			ImagingHelpers.FixImageBoundries(bitmap, filterBounds);

			// load the default parameters if no parameters are passed to the process.
			if (parameters == null) parameters = filter.DefaultParameters;
			// set the process arguments.
			ProcessArguments args = new ProcessArguments(filterBounds, 1);
			// get the bounding box of all the rectangles.
			Rectangle boundingBox = ImagingHelpers.GetBoundingBox(filterBounds);
			// create a surface to be processed.
			Surface displaySurface = new Surface(bitmap, boundingBox);
			// create a readonly surface to be used as an underlay for filters that need it.
			Surface processSurface = filter.RequiresSourceCopy ? displaySurface.CloneAsReadOnly() : null;

            // This single part covers every region from top to bottom, standing in for one
            // thread's share.
            PartDetails dummy = new PartDetails(filterBounds.Length, 0);
            // spread the blocks throughout the thread process list.
            for (int x = 0; x < filterBounds.Length; x++)
            {
                dummy.PartTop[x] = filterBounds[x].Top;
                dummy.PartBottom[x] = filterBounds[x].Bottom;
            }

            // The static overloads always run on the calling thread and raise no events.
            filter.PreProcess(processSurface, displaySurface, parameters, args);
            filter.Process(processSurface, displaySurface, parameters, args, dummy);
            filter.PostProcess(processSurface, displaySurface, parameters, args);

            // The source copy exists only when the filter requires one.
            if (processSurface != null ) processSurface.Dispose();
            if (displaySurface != null) displaySurface.ReleaseSurface();
		}
        #endregion

        #region Private Processor Member Variables

        // lock the finishing process
        private object methodLock = new object();
        // lock the starting and aborting process
        private object abortLock = new object();
        // lock the completion check of the threads
        private object eventLock = new object();
        // the manual reset event that notifies the main thread when the process is complete.
        private ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        // the image being processed.
        private Bitmap bitmap;

        // the number of threads to create when in multi-threaded mode.
        private int totalThreads;

        // the priority to use for the threads.
        private ThreadPriority threadPriority = ThreadPriority.Normal;
        // idle = no process running, aborting = stopping the process, running = woking on the process
        private volatile ProcessStates currentState = ProcessStates.Idle;

        // enables multi threading if the process is waiting to finish.
        private bool enableMultiThreading;
        // determines if the original image is restored when the filter is aborted.
        private bool autoBackup;
        // determines if the progress should be updated with the FilterProgress event.
        private bool updateProgress = true;
        // determines how many milliseconds pass before the progress is updated.
        private int updateInterval = 250;

        /// <summary>
        /// This count is set by each Apply call and sizes the parts, threads and tracker slots for
        /// that run.
        /// </summary>
        private int multiThreadCount = 1;
        // the timer that is used to call the FilterProgress method.
        private Timer progressTimer;
        // used to track which threads have completed.
        private CompletionTracker waitData;
        // the array of threads that will be used to process the filter.
        private Thread[] filterThreads;

        /// <summary>
        /// The job from the most recent Apply. Abort uses it to restore the image and finalize.
        /// </summary>
        private ProcessJob threadArguments;
        #endregion
    }
}
