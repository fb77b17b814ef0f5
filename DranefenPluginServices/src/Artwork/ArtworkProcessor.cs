using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Xml.Serialization;

using Dranefen;
using Dranefen.Imaging;

using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Filtering;
using Dranefen.PluginsInterface.Artwork;

using Dranefen.PluginServices;
using Dranefen.PluginServices.Filtering;

namespace Dranefen.PluginServices.Artwork
{
	/// <summary>
	/// 	
	/// 	Encapsulates the process of artwork effect. Contains the artworkProcessing thread and EventHandlers.
	/// </summary>

	public sealed partial class ArtworkProcessor {
	private FilterProcessor		fp;
		private Bitmap					bp;
		private Thread					thread;
		private volatile int			currentStep;
		private volatile ArtworkStepBase currentArtworkStep;
		private volatile int			totalSteps;
		private volatile int			currentStepCounter;
		private volatile ProcessStates	processStates				=   ProcessStates.Idle;
		
		#region ProcessEvents

			#region GeneralEvents

			private EventHandler ArtworkStartedEvent;
			/// <summary>
			/// 	Occurs when the artwork process is started.
			/// </summary>
			public event EventHandler ArtworkStarted
			{
				add
				{
					// This is a lock-free subscription. A new combined delegate is built and
					// stored only if the field still holds the value that was read; otherwise the
					// loop retries with the current value. The same pattern is used for every
					// event in this class.
					EventHandler newStartedEvent = ArtworkStartedEvent;
					EventHandler comparand;
					do {
						comparand = newStartedEvent;
						EventHandler combinedStartedEvent = (EventHandler) Delegate.Combine(comparand, value);
						newStartedEvent = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkStartedEvent,
							combinedStartedEvent,
							comparand);
					} while (newStartedEvent != comparand);
				}
				remove
				{
					// Removal follows the same compare-and-retry loop, so concurrent subscribe and
					// unsubscribe calls do not lose each other's changes.
					EventHandler created1 = ArtworkStartedEvent;
					EventHandler comparand;
					do {
						comparand = created1;
						EventHandler innerCreated12 = (EventHandler) Delegate.Remove(comparand, value);
						created1 = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkStartedEvent,
							innerCreated12,
							comparand);
					} while (created1 != comparand);
				}
			}
			private void OnArtworkStarted(object sender, EventArgs e) {
				if (ArtworkStartedEvent != null)
					ArtworkStartedEvent(sender, e);
			}

			private EventHandler<ProgressEventArgs> ArtworkProgressEvent;
			/// <summary>
			/// 	Occurs when the artwork process reports progress
			/// </summary>

			public event EventHandler<ProgressEventArgs> ArtworkProgress
			{
				add
				{
					EventHandler<ProgressEventArgs> progressEvent = ArtworkProgressEvent;
					EventHandler<ProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ProgressEventArgs> combinedProgressEvent = (EventHandler<ProgressEventArgs>) Delegate.Combine(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(
							ref ArtworkProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
				remove
				{
					EventHandler<ProgressEventArgs> progressEvent = ArtworkProgressEvent;
					EventHandler<ProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ProgressEventArgs> combinedProgressEvent = (EventHandler<ProgressEventArgs>) Delegate.Remove(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(
							ref ArtworkProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
			}
			private void OnArtworkProgress(object sender, ProgressEventArgs e) {
				if (ArtworkProgressEvent != null)
					ArtworkProgressEvent(sender, e);
			}
			
			private EventHandler ArtworkFinishedEvent;
			/// <summary>
			/// 	Occurs when the artwork process is finished.
			/// </summary>
			public event EventHandler ArtworkFinished
			{
				add
				{
					EventHandler finishedEvent = ArtworkFinishedEvent;
					EventHandler comparand;
					do {
						comparand = finishedEvent;
						EventHandler combinedFinishedEvent = (EventHandler) Delegate.Combine(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
				remove
				{
					EventHandler finishedEvent = ArtworkFinishedEvent;
					EventHandler comparand;
					do {
						comparand = finishedEvent;
						EventHandler combinedFinishedEvent = (EventHandler) Delegate.Remove(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
			}
			private void OnArtworkFinished(object sender, EventArgs e) {
				if (ArtworkFinishedEvent != null)
					ArtworkFinishedEvent(sender, e);
			}

			private EventHandler ArtworkAbortedEvent;
			/// <summary>
			/// 	Occurs when the artwork process is aborted.
			/// </summary>
			public event EventHandler ArtworkAborted
			{
				add
				{
					EventHandler abortedEvent = ArtworkAbortedEvent;
					EventHandler comparand;
					do {
						comparand = abortedEvent;
						EventHandler combinedAbortedEvent = (EventHandler) Delegate.Combine(comparand, value);
						abortedEvent = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkAbortedEvent,
							combinedAbortedEvent,
							comparand);
					} while (abortedEvent != comparand);
				}
				remove
				{
					EventHandler abortedEvent = ArtworkAbortedEvent;
					EventHandler comparand;
					do {
						comparand = abortedEvent;
						EventHandler combinedAbortedEvent = (EventHandler) Delegate.Remove(comparand, value);
						abortedEvent = Interlocked.CompareExchange<EventHandler>(
							ref ArtworkAbortedEvent,
							combinedAbortedEvent,
							comparand);
					} while (abortedEvent != comparand);
				}
			}
			private void OnArtworkAborted(object sender, EventArgs e) {
				if (ArtworkAbortedEvent != null)
					ArtworkAbortedEvent(sender, e);
			}
			
			#endregion
			#region StepEvents
			
			private EventHandler<ArtworkStepEventArgs> ArtworkStepStartedEvent;
			/// <summary>
			/// 	Occurs when a artwork steps is started.
			/// </summary>
			public event EventHandler<ArtworkStepEventArgs> ArtworkStepStarted
			{
				add
				{
					EventHandler<ArtworkStepEventArgs> startedEvent = ArtworkStepStartedEvent;
					EventHandler<ArtworkStepEventArgs> comparand;
					do {
						comparand = startedEvent;
						EventHandler<ArtworkStepEventArgs> combinedStartedEvent = (EventHandler<ArtworkStepEventArgs>) Delegate.Combine(comparand, value);
						startedEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepEventArgs>>(
							ref ArtworkStepStartedEvent,
							combinedStartedEvent,
							comparand);
					} while (startedEvent != comparand);
				}
				remove
				{
					EventHandler<ArtworkStepEventArgs> startedEvent = ArtworkStepStartedEvent;
					EventHandler<ArtworkStepEventArgs> comparand;
					do {
						comparand = startedEvent;
						EventHandler<ArtworkStepEventArgs> combinedStartedEvent = (EventHandler<ArtworkStepEventArgs>) Delegate.Remove(comparand, value);
						startedEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepEventArgs>>(
							ref ArtworkStepStartedEvent,
							combinedStartedEvent,
							comparand);
					} while (startedEvent != comparand);
				}
			}
			private void OnArtworkStepStarted(object sender, ArtworkStepEventArgs e) {
				if (ArtworkStepStartedEvent != null)
					ArtworkStepStartedEvent(sender, e);
			}

			private EventHandler<ArtworkStepProgressEventArgs> ArtworkStepProgressEvent;
			/// <summary>
			/// 	Occurs when an artwork step reports progress.
			/// </summary>
			public event EventHandler<ArtworkStepProgressEventArgs> ArtworkStepProgress
			{
				add
				{
					EventHandler<ArtworkStepProgressEventArgs> progressEvent = ArtworkStepProgressEvent;
					EventHandler<ArtworkStepProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ArtworkStepProgressEventArgs> combinedProgressEvent = (EventHandler<ArtworkStepProgressEventArgs>) Delegate.Combine(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepProgressEventArgs>>(
							ref ArtworkStepProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
				remove
				{
					EventHandler<ArtworkStepProgressEventArgs> progressEvent = ArtworkStepProgressEvent;
					EventHandler<ArtworkStepProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ArtworkStepProgressEventArgs> combinedProgressEvent = (EventHandler<ArtworkStepProgressEventArgs>) Delegate.Remove(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepProgressEventArgs>>(
							ref ArtworkStepProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
			}
			private void OnArtworkStepProgress(object sender, ArtworkStepProgressEventArgs e) {
				if (ArtworkStepProgressEvent != null)
					ArtworkStepProgressEvent(sender, e);
			}
			
			private EventHandler<ArtworkStepEventArgs> ArtworkStepFinishedEvent;
			/// <summary>
			/// 	Occurs when a artwork steps is finished.
			/// </summary>
			public event EventHandler<ArtworkStepEventArgs> ArtworkStepFinished
			{
				add
				{
					EventHandler<ArtworkStepEventArgs> finishedEvent = ArtworkStepFinishedEvent;
					EventHandler<ArtworkStepEventArgs> comparand;
					do {
						comparand = finishedEvent;
						EventHandler<ArtworkStepEventArgs> combinedFinishedEvent = (EventHandler<ArtworkStepEventArgs>) Delegate.Combine(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepEventArgs>>(
							ref ArtworkStepFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
				remove
				{
					EventHandler<ArtworkStepEventArgs> finishedEvent = ArtworkStepFinishedEvent;
					EventHandler<ArtworkStepEventArgs> comparand;
					do {
						comparand = finishedEvent;
						EventHandler<ArtworkStepEventArgs> combinedFinishedEvent = (EventHandler<ArtworkStepEventArgs>) Delegate.Remove(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler<ArtworkStepEventArgs>>(
							ref ArtworkStepFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
			}
			private void OnArtworkStepFinished(object sender, ArtworkStepEventArgs e) {
				if (ArtworkStepFinishedEvent != null)
					ArtworkStepFinishedEvent(sender, e);
			}

			#endregion
			#region BelndingEvents
			
			private EventHandler<EventArgs> LayerBlendingStartedEvent;
			/// <summary>
			/// 	Occurs when the blending started.
			/// </summary>
			public event EventHandler<EventArgs> LayerBlendingStarted
			{
				add
				{
					EventHandler<EventArgs> startedEvent = LayerBlendingStartedEvent;
					EventHandler<EventArgs> comparand;
					do {
						comparand = startedEvent;
						EventHandler<EventArgs> combinedStartedEvent = (EventHandler<EventArgs>) Delegate.Combine(comparand, value);
						startedEvent = Interlocked.CompareExchange<EventHandler<EventArgs>>(
							ref LayerBlendingStartedEvent,
							combinedStartedEvent,
							comparand);
					} while (startedEvent != comparand);
				}
				remove
				{
					EventHandler<EventArgs> startedEvent = LayerBlendingStartedEvent;
					EventHandler<EventArgs> comparand;
					do {
						comparand = startedEvent;
						EventHandler<EventArgs> combinedStartedEvent = (EventHandler<EventArgs>) Delegate.Remove(comparand, value);
						startedEvent = Interlocked.CompareExchange<EventHandler<EventArgs>>(
							ref LayerBlendingStartedEvent,
							combinedStartedEvent,
							comparand);
					} while (startedEvent != comparand);
				}
			}
			private void OnLayerBlendingStarted(object sender, EventArgs e) {
				if (LayerBlendingStartedEvent != null)
					LayerBlendingStartedEvent(sender, e);
			}

			private EventHandler<ProgressEventArgs> LayerBlendingProgressEvent;
			/// <summary>
			/// 	Occurs when the blending reports progress.
			/// </summary>
			public event EventHandler<ProgressEventArgs> LayerBlendingProgress
			{
				add
				{
					EventHandler<ProgressEventArgs> progressEvent = LayerBlendingProgressEvent;
					EventHandler<ProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ProgressEventArgs> combinedProgressEvent = (EventHandler<ProgressEventArgs>) Delegate.Combine(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(
							ref LayerBlendingProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
				remove
				{
					EventHandler<ProgressEventArgs> progressEvent = LayerBlendingProgressEvent;
					EventHandler<ProgressEventArgs> comparand;
					do {
						comparand = progressEvent;
						EventHandler<ProgressEventArgs> combinedProgressEvent = (EventHandler<ProgressEventArgs>) Delegate.Remove(comparand, value);
						progressEvent = Interlocked.CompareExchange<EventHandler<ProgressEventArgs>>(
							ref LayerBlendingProgressEvent,
							combinedProgressEvent,
							comparand);
					} while (progressEvent != comparand);
				}
			}
			private void OnLayerBlendingProgress(object sender, ProgressEventArgs e) {
				if (LayerBlendingProgressEvent != null)
					LayerBlendingProgressEvent(sender, e);
			}

			private EventHandler<EventArgs> LayerBlendingFinishedEvent;
			/// <summary>
			/// 	Occurs when the blending is finished.
			/// </summary>
			public event EventHandler<EventArgs> LayerBlendingFinished
			{
				add
				{
					EventHandler<EventArgs> finishedEvent = LayerBlendingFinishedEvent;
					EventHandler<EventArgs> comparand;
					do {
						comparand = finishedEvent;
						EventHandler<EventArgs> combinedFinishedEvent = (EventHandler<EventArgs>) Delegate.Combine(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler<EventArgs>>(
							ref LayerBlendingFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
				remove
				{
					EventHandler<EventArgs> finishedEvent = LayerBlendingFinishedEvent;
					EventHandler<EventArgs> comparand;
					do {
						comparand = finishedEvent;
						EventHandler<EventArgs> combinedFinishedEvent = (EventHandler<EventArgs>) Delegate.Remove(comparand, value);
						finishedEvent = Interlocked.CompareExchange<EventHandler<EventArgs>>(
							ref LayerBlendingFinishedEvent,
							combinedFinishedEvent,
							comparand);
					} while (finishedEvent != comparand);
				}
			}
			private void OnLayerBlendingFinished(object sender, EventArgs e) {
				if (LayerBlendingFinishedEvent != null)
					LayerBlendingFinishedEvent(sender, e);
			}

			#endregion
			#region EventInterceptors
			// these are here to intercept events from other objects, and perform separate actions.
			// it may look weird to have a method which invokes another and then ends, but it's not, in this case,
			// cause we need to convert the original arguments (ProgressEventArgs) in a new type of argument,
			// which will be made from the originl arguments and other values that the ArtworkProcessor has to hold.

			private void OnProcessProgress(object sender, ProgressEventArgs e) {
				// Filter byte progress is wrapped with the step index and step object, so
				// listeners can tell which step is progressing.
				OnArtworkStepProgress(this, new ArtworkStepProgressEventArgs(currentStep, currentArtworkStep, e.CurrentByte, e.TotalBytes));
			}

			private void OnFilterCompleted(object sender, EventArgs e) {
				// The completion of each filter is reported as the finish of the current artwork
				// step. Layer and switch steps raise no step-finished event.
				OnArtworkStepFinished(this, new ArtworkStepEventArgs(currentStep, currentArtworkStep));
			}
			#endregion
			private void filterProcess_FilterFinalizing(object sender, EventArgs e){}
		#endregion
		#region ConstructorMethods
		
		/// <summary>
		/// 	Initializes a new instance of the ArtworkProcessor class.
		/// </summary>
		public ArtworkProcessor() {
			fp = new FilterProcessor();
			InitializeFilterProcessor();
		}
		
		/// <summary>
		/// 	Initializes a new instance of the ArtworkProcessor class with the 
		///    	specified bitmap as the source image for artwork effect.
		/// </summary>
		/// <param name="image">The Bitmap with image to operate.</param>
		public ArtworkProcessor(Bitmap image) {
			// bp and the filter processor start on the same bitmap, so filters modify the caller's
			// image in place.
			this.bp = image;
			fp = new FilterProcessor(image);
			InitializeFilterProcessor();
		}

		#endregion
		
		/// <summary>
		/// 	Loads a new image onto the Processor and Displays it.
		/// </summary>
		/// <param name="image">The Bitmap file to load.</param>
		public void LoadImage(Bitmap image) {
			// The image is given to both bp and fp, so that layer end steps return filtering to
			// this image.
			this.bp = image;
			
			fp.LoadImage(image);
		}
		
		/// <summary>
		/// 	Aborts the current artwork process.
		/// </summary>
		public void Abort() {
			// Abort only acts on a running process; in the Idle or Aborting state it returns at
			// once, so repeated calls are harmless. The state is changed under the same lock that
			// Apply holds while starting a thread.
			lock (this) {
				if (processStates != ProcessStates.Running)
					return;
				processStates = ProcessStates.Aborting;
			}
			
			// force the artwork thread to abort.
			if (thread != null && thread.IsAlive) {
				// Thread.Abort raises a ThreadAbortException inside the worker. Its catch-all
				// block sets the state back to Idle and raises ArtworkAborted, and its finally
				// block disposes the layer bitmaps.
				thread.Abort();
				// Join waits at most 3000 ms. If the worker has not exited by then, the field is
				// cleared anyway and the old thread may still be running.
				thread.Join(3000); // give some time for the artwork thread to exit gracefully, 3 seconds at most.
				thread = null;
			}
		}
		
		#region BeginProcess methods
		/// <summary>
		/// 	Starts the effect operation on a separate thread, using the images loaded on LoadImages method.
		/// </summary>
		/// <param name="artworkPlugin">The artwork that effect that will be used.</param>
		/// <param name="artworkParams">The PluginParameters for the effect.</param>
		public void Apply(ArtworkPluginBase artworkPlugin, PluginParameters artworkParams, Rectangle[] bounds) {
			Apply(artworkPlugin, artworkParams, bounds, 1.0f);
		}
		
		/// <summary>
		/// 	Starts the effect operation on a separate thread, using the images loaded on LoadImages method.
		/// </summary>
		/// <param name="artworkPlugin">The artwork that effect that will be used.</param>
		/// <param name="artworkParams">The PluginParameters for the effect.</param>
		public void Apply(ArtworkPluginBase artworkPlugin, PluginParameters artworkParams, Rectangle[] bounds, double parametersScaling) {
			// The lock serialises Apply against Abort and other Apply calls. Abort takes the same
			// monitor, and because the monitor is re-entrant, calling it from inside this block
			// does not deadlock.
			lock (this) {
				// A running process is aborted before the state is set back to Running. Otherwise
				// Abort would see Running after the new thread had been created and would kill
				// that new thread instead.
				if (processStates == ProcessStates.Running)
					Abort();
				processStates = ProcessStates.Running;
				
				// The worker gets its inputs through the object array built below. The index order
				// here (plugin, parameters, scaling, bounds) must match that array.
				thread = new Thread(delegate(object e) {
					OnArtworkStarted(this, EventArgs.Empty);
					object[] array = e as object[];
					ArtworkPluginBase  artworkPlugin_	= array[0] as ArtworkPluginBase;
					PluginParameters   artworkParams_   = array[1] as PluginParameters;
					double scaling_		= (double) array[2];
					Rectangle[] bounds_ = array[3] as Rectangle[];
					
					Bitmap bitmapCopy   = null;	// is the copy of the image to process. (used when a new layer is created).
					Bitmap layerA	   = null;  // stores layerA
					Bitmap layerB       = null;  // stores layerB
					// Null or empty bounds mean the whole image, so every filter and blend gets at
					// least one rectangle.
					if (bounds_ == null || bounds_.Length == 0) bounds_ = new Rectangle[]{new Rectangle(0,0,bp.Width, bp.Height)};
					try {
						GlobalArtworkParams globalParams = new GlobalArtworkParams(bp.Size, scaling_);
						ArtworkStepsContainer artworkSteps = new ArtworkStepsContainer();
						artworkPlugin_.GenerateArtworkSteps(artworkSteps, artworkParams_, globalParams);
						
						artworkSteps.GetEnumerator() ;		// "don't dare to delete this !!! It's there for security, to prevent user/plugin bugs.

						
						if (artworkSteps != null && artworkSteps.Count > 0) {
							// with this first foreach, we check if there exists any layer start requesting a copy of the BASE image
							IEnumerator enumerator = artworkSteps.GetEnumerator() ;
							enumerator.Reset();
							bool baseCopyNeed = false;
							// The scan stops at the first BaseImage request, so only one base copy
							// is made however many layers ask for it.
							while (enumerator.MoveNext() && !baseCopyNeed)  {
								if (enumerator.Current is LayerStartStep && (enumerator.Current as LayerStartStep).CopyFrom == InputSurface.BaseImage)
									baseCopyNeed = true;
							}
							// if exists create a copy based on the original image
							if (baseCopyNeed)
								bitmapCopy = ImagingHelpers.FastImageCopy(bp);
							
							// this is outside the foreach to avoid reloading it everytime a new step occurs.
							int artworkStepCounter = 0;
							enumerator.Reset();
							while (enumerator.MoveNext()) {
								// currentStep and currentArtworkStep are read by the filter event
								// handlers, which may run on other threads. That is why they are
								// volatile and are set before fp.Apply is called.
								currentStep = artworkStepCounter;
								
								// make the cool thing !!!
								if (enumerator.Current is ArtworkStepBase) {
									currentArtworkStep = (enumerator.Current as ArtworkStepBase);
									PluginParameters stepParameters = currentArtworkStep.Parameters;
									// Parameters are scaled only when the factor is not 1, the
									// step allows auto-scaling and the parameters implement
									// IParameterScalable. In every other case the step's own
									// parameters pass through unchanged.
									if (scaling_ != 1.0f && currentArtworkStep.AutoScaleParameters && stepParameters is IParameterScalable)
										stepParameters = (currentArtworkStep.Parameters as IParameterScalable).Scale(scaling_);
									
									FilteringPluginController controller = null;
									if (currentArtworkStep is GuidBasedArtworkStep)
										controller = PluginsManager.FilteringPlugins[(currentArtworkStep as GuidBasedArtworkStep).PluginGuid] as FilteringPluginController;
									else
										controller = PluginsManager.FilteringPlugins[(currentArtworkStep as KeyBasedArtworkStep).Key] as FilteringPluginController;
									
									FilteringPluginBase stepPlugin = controller.Instance;
									
									// The filter runs on whichever bitmap fp currently holds. That
									// is bp or layerA, depending on the most recent layer or
									// switch step.
									fp.Apply(stepPlugin, stepParameters, bounds_, true);
								}
								else if (enumerator.Current is LayerStartStep) {
									LayerStartStep layerStart = enumerator.Current as LayerStartStep;
									
									// Starting a layer shifts the stack: the old layerB is
									// disposed, the old layerA becomes layerB, and a new copy
									// becomes layerA. At most two layers are ever held.
									switch (layerStart.CopyFrom) {
										case InputSurface.BaseImage:/*copy from base image*/
											if (layerB != null) layerB.Dispose();
											layerB = layerA;
											// bitmapCopy is the untouched original taken before
											// the loop. It is copied again so that it stays
											// untouched for later BaseImage layers.
											layerA = ImagingHelpers.FastImageCopy(bitmapCopy);
											break;
										case InputSurface.ActiveImage:/*create a copy of modified image and use it as layer a*/
											if (layerB != null) layerB.Dispose();
											
											layerB = layerA;
											layerA = ImagingHelpers.FastImageCopy(bp);
											break;
										case InputSurface.LayerA:
											if (layerB != null) layerB.Dispose();
											layerB = layerA;
											// layerB now refers to the previous layerA, and the
											// new layerA is a separate copy of it. This lets the
											// two be blended back together later.
											layerA = ImagingHelpers.FastImageCopy(layerA);
											break;
									}
									// Following steps then filter the new layer instead of the
									// picture.
									fp.LoadImage(layerA);
								}
								else if (enumerator.Current is LayerEndStep) {
									LayerEndStep layerEnd = enumerator.Current as LayerEndStep;
									
									switch (layerEnd.Target) {
										case BelndingTargets.ActiveImage:
											// This blends layer A onto bp, the picture itself.
											BlendLayers(layerA, bp, bounds_, layerEnd.BlendParams);
											break;
										case BelndingTargets.LayerA:
											// This blends layer B into layer A. Layer A is the
											// target, and both stay held.
											BlendLayers(layerB, layerA, bounds_, layerEnd.BlendParams);
											break;
									}
									// After any layer end, filtering returns to the main picture,
									// including after a blend into layer A.
									fp.LoadImage(bp);
								}
								else if (enumerator.Current is SwitchActiveLayer) {
									// This toggles the active surface between layerA and bp. If no
									// layer exists yet, layerA is null, so the toggle loads null.
									if (fp.Bitmap == layerA)
										 fp.LoadImage(bp);
									else fp.LoadImage(layerA);
								}
								
								// The counter is reported before it is incremented, against a
								// total of Count-1. With 4 steps the reports run 0/3, 1/3, 2/3,
								// 3/3, so the last step reports completion.
								OnArtworkProgress(this, new ProgressEventArgs(artworkStepCounter ++, artworkSteps.Count-1) );
							}
						}
						
						// The state is set to Idle before Finished is raised, so handlers already
						// see Idle and may start a new Apply.
						processStates = ProcessStates.Idle;
						OnArtworkFinished(this, EventArgs.Empty);
					} catch {
						// if an error occurs, let's the system to gracefully recover.
						if (fp != null)
							fp.Abort();
						
						processStates = ProcessStates.Idle;
						OnArtworkAborted(this, EventArgs.Empty);
					} finally {
						// The layers and the base copy are disposed on every exit path. bp is
						// never disposed here, because it belongs to the caller.
						if (layerA != null) layerA.Dispose();
						if (layerB != null) layerB.Dispose();
						if (bitmapCopy != null) bitmapCopy.Dispose();
					}
				});

				// The order of this array must match the indices read inside the thread delegate.
				object[] args = new object[]{artworkPlugin, artworkParams, parametersScaling, bounds};
				thread.Start(args);
			}
		}
		#endregion
		
		/// <summary>
		/// This wires filter events to step events. Each filter start, progress and completion is
		/// reported with the current step index and step object.
		/// </summary>
		private void InitializeFilterProcessor() {
			// Multithreading is enabled on the filter processor, so its events can arrive on
			// threads other than the artwork thread.
			fp.EnableMultiThreadingOnWait = true;
			
			fp.FilterInitializing += new EventHandler(this.filterProcess_FilterInitializing);
			fp.FilterFinalizing   += new EventHandler(this.filterProcess_FilterFinalizing);
			
			fp.FilterStarted      += delegate(object sender, EventArgs e) { OnArtworkStepStarted(this, new ArtworkStepEventArgs(currentStep, currentArtworkStep)); };
			
			fp.FilterCompleted    += new EventHandler(this.OnFilterCompleted);
			fp.FilterProgress     += new EventHandler<ProgressEventArgs>(this.OnProcessProgress);
		}

		/// <summary>
		/// 	
		/// 	Handles the FilterInitializing event of the filterProcess control.
		/// </summary>
		/// <param name="sender">
		/// 	The source of the event.
		/// </param>
		/// <param name="e">
		/// 	A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		private void filterProcess_FilterInitializing(object sender, EventArgs e) {
		}
		
		#region FilterProcessTotalThreads
		/// <summary>
		/// The value before the increment is reported, so the first call reports 0 of totalSteps.
		/// </summary>
		private void OnIncrementFilterThreadsCounter(object sender) {
			int reportedStep = currentStepCounter;
			currentStepCounter = reportedStep + 1;
			
			OnLayerBlendingProgress(this, new ProgressEventArgs(reportedStep, totalSteps));
		}
		#endregion

		#region Properties
		// public properties (accessibles by users)

		/// <summary>
		/// 	Gets the last modified bitmap processed by the processor.
		/// </summary>
		public Bitmap Bitmap {
			// This is the bitmap the effect modifies in place. It is not a copy.
			get {	return bp;	}
		}
		
		/// <summary>
		/// 	Gets or sets the maximum amount of threads that the processor should use, when a heavy process is done.
		/// </summary>
		public int TotalThreads {
			get {
				// The thread count lives only in the filter processor. Setting it here affects
				// every filter step that follows.
				return fp.TotalThreads; // delegate to the filterProcess total threads.
			}
			set {
				fp.TotalThreads = value; // delegate to the filterProcess total threads.
			}
		}
		
		/// <summary>
		/// 	Gets the current state of the processor.
		/// </summary> 
		public ProcessStates State {
			get {
				return processStates;
			}
		}
		#endregion


		/// <summary>
		/// 	Applies an artwork effect to a bitmap.
		/// </summary>
		/// <param name="bitmap">
		/// 	The image to process
		/// </param>
		/// <param name="artworkPlugin">
		/// 	The artwork plugin to use.
		/// </param>
		/// <param name="artworkParams">
		/// 	The parameters for the artwork plugin.
		/// </param>
		/// <param name="bounds">
		/// 	The Rectangle structure that specifies the boundaries for the operation.
		/// </param>
		public static void Apply(Bitmap bitmap, ArtworkPluginBase artworkPlugin, PluginParameters artworkParams, Rectangle bounds, double parametersScaling){
			Apply(bitmap, artworkPlugin, artworkParams, new Rectangle[]{bounds}, parametersScaling);
		}
		
		/// <summary>
		/// 	Applies an artwork effect to a bitmap.
		/// </summary>
		/// <param name="bitmap">
		/// 	The image to process
		/// </param>
		/// <param name="artworkPlugin">
		/// 	The artwork plugin to use.
		/// </param>
		/// <param name="artworkParams">
		/// 	The parameters for the artwork plugin.
		/// </param>
		/// <param name="bounds">
		/// 	The array of Rectangle structures that specifies the boundaries for the operation. If no boundaries are specified
		/// the effect will be applied over all the image and not only on specific areas.
		/// </param>
		public static void Apply(Bitmap bitmap, ArtworkPluginBase artworkPlugin, PluginParameters artworkParams, Rectangle[] bounds, double parametersScaling){
			// Null or empty bounds mean the whole bitmap, the same rule the threaded Apply uses.
			if (bounds == null || bounds.Length == 0) bounds = new Rectangle[]{new Rectangle(0,0,bitmap.Width, bitmap.Height)};
			// this function is just a copy of the other method from here that handles 
			// how an artwork function is processed when user only wants to use it for areas not inside any process.
			// this was copied instead of reusing to avoid strange behaivors on a separate thread.
			
			Bitmap bitmapCopy   = null;	// is the copy of the image to process. (used when a new layer is created).
			Bitmap layerA	   = null;  // stores layerA
			Bitmap layerB       = null;  // stores layerB
			// activeBitmap plays the role of the filter processor's loaded image in the threaded
			// version. Filters run on it, and layer and switch steps change it.
			Bitmap activeBitmap = bitmap;
			
			GlobalArtworkParams globalParams = new GlobalArtworkParams(bitmap.Size, parametersScaling);
			ArtworkStepsContainer artworkSteps = new ArtworkStepsContainer();
			artworkPlugin.GenerateArtworkSteps(artworkSteps, artworkParams, globalParams);
			
			artworkSteps.GetEnumerator() ;		// "don't dare to delete this !!! It's there for security, to prevent user/plugin bugs.

			
			if (artworkSteps != null && artworkSteps.Count > 0) {
				// with this first foreach, we check if there exists any layer start requesting a copy of the BASE image
				IEnumerator enumerator = artworkSteps.GetEnumerator() ;
				enumerator.Reset();
				bool baseCopyNeed = false;
				while (enumerator.MoveNext() && !baseCopyNeed)  {
					if (enumerator.Current is LayerStartStep && (enumerator.Current as LayerStartStep).CopyFrom == InputSurface.BaseImage)
						baseCopyNeed = true;
				}
				// if exists create a copy based on the original image
				if (baseCopyNeed)
					bitmapCopy = ImagingHelpers.FastImageCopy(bitmap);
				
				enumerator.Reset();
				while (enumerator.MoveNext()) {
					// make the cool thing !!!
					if (enumerator.Current is ArtworkStepBase) {
						ArtworkStepBase currentArtworkStep = (enumerator.Current as ArtworkStepBase);
						PluginParameters stepParameters = currentArtworkStep.Parameters;
						// As in the threaded Apply, scalable parameters are scaled only when the
						// factor is not 1 and the step allows auto-scaling.
						if (parametersScaling != 1.0f && currentArtworkStep.AutoScaleParameters && stepParameters is IParameterScalable)
							stepParameters = (currentArtworkStep.Parameters as IParameterScalable).Scale(parametersScaling);
						
						FilteringPluginController controller = null;
						if (currentArtworkStep is GuidBasedArtworkStep)
							controller = PluginsManager.FilteringPlugins[(currentArtworkStep as GuidBasedArtworkStep).PluginGuid] as FilteringPluginController;
						else
							controller = PluginsManager.FilteringPlugins[(currentArtworkStep as KeyBasedArtworkStep).Key] as FilteringPluginController;
						
						// A step whose plugin is not registered stops the whole effect with
						// MissingPluginException. Later steps do not run.
						if (controller != null) {
							FilteringPluginBase stepPlugin = controller.Instance;
							FilterProcessor.Apply(activeBitmap, stepPlugin, stepParameters, bounds);
						} else throw new MissingPluginException();
					}
					else if (enumerator.Current is LayerStartStep) {
						LayerStartStep layerStart = enumerator.Current as LayerStartStep;
						
						// The layer stack shifts exactly as in the threaded version. The old
						// layerB is disposed, layerA moves to layerB, and a new copy becomes
						// layerA.
						switch (layerStart.CopyFrom) {
							case InputSurface.BaseImage:/*copy from base image*/
								if (layerB != null) layerB.Dispose();
								layerB = layerA;
								layerA = ImagingHelpers.FastImageCopy(bitmapCopy);
								break;
							case InputSurface.ActiveImage:/*create a copy of modified image and use it as layer a*/
								if (layerB != null) layerB.Dispose();
								
								layerB = layerA;
								layerA = ImagingHelpers.FastImageCopy(bitmap);
								break;
							case InputSurface.LayerA:
								if (layerB != null) layerB.Dispose();
								layerB = layerA;
								layerA = ImagingHelpers.FastImageCopy(layerA);
								break;
						}
						activeBitmap = layerA;
					}
					else if (enumerator.Current is LayerEndStep) {
						LayerEndStep layerEnd = enumerator.Current as LayerEndStep;

						switch (layerEnd.Target) {
							case BelndingTargets.ActiveImage:
								// Layer A is blended onto the caller's bitmap, which is modified
								// in place.
								ImageBlender.Blend(layerA, bitmap, bounds, layerEnd.BlendParams);
								break;
							case BelndingTargets.LayerA:
								ImageBlender.Blend(layerB, layerA, bounds, layerEnd.BlendParams);
								break;
						}
						// After any layer end, later filters act on the caller's bitmap again.
						activeBitmap = bitmap;
					}
					else if (enumerator.Current is SwitchActiveLayer) {
						// This toggles between layerA and the caller's bitmap. If no layer exists
						// yet, activeBitmap becomes null.
						if (activeBitmap == layerA)
							 activeBitmap = bitmap;
						else activeBitmap = layerA;
					}
				}
			}
			// The intermediate bitmaps are released here. The caller's bitmap is left to the
			// caller.
			if (layerA != null) layerA.Dispose();
			if (layerB != null) layerB.Dispose();
			if (bitmapCopy != null) bitmapCopy.Dispose();
		}
	}
}
