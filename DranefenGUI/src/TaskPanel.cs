using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Dranefen.General;
using Dranefen.General.Windows;
using Dranefen.GUI.Design;

namespace Dranefen.GUI
{
	/// <summary>
	/// A task panel which can contain other controls and be docked to perform animations.
	/// </summary>
	[Designer(typeof(PanelDesigner))]
	[ToolboxItem(true)]
	public class TaskPanel : Panel, ISupportInitialize
	{
		#region Enums

		/// <summary>
		/// Represents the state of the task panel.
		/// </summary>
		public enum StateTypes
		{
			/// <summary>
			/// Indicates the task panel is open.
			/// </summary>
			Open,
			/// <summary>
			/// Indicates the task panel is closed.
			/// </summary>
			Closed
		}

		/// <summary>
		/// Represents what the mouse is doing over a caption button.
		/// </summary>
		private enum Activity
		{
			/// <summary>
			/// The mouse button has been released.
			/// </summary>
			Leaving,
			/// <summary>
			/// The mouse button is pressed.
			/// </summary>
			Pressing,
			/// <summary>
			/// The mouse is moving.
			/// </summary>
			Moving
		}

		#endregion

		#region Protected & Private Fields

		protected Timer TaskPanelTimer = new Timer();
		protected Point StateButtonLocation = new Point();
		protected Point CloseButtonLocation = new Point();
		private string _defaultSkinPath = Resources.SkinData + "/TaskPanel";
		private GraphicButton _stateButton;
		private GraphicButton _stateButtonPressed;
		private GraphicButton _closeButton;
		private ControlStates
			_state = ControlStates.Normal,
			_closeButtonState = ControlStates.Normal,
			_lastState = ControlStates.Normal,
			_lastCloseButtonState = ControlStates.Normal;
		private Color _textColor = Color.Black;
		private Font _textFont = SystemFonts.CaptionFont;
		private int
			_openHeight,
			_closeHeight,
			_tweenForce = 4,
			_effectTime = 1000,
			_tickCount;
		private float _startingHeight;
		private bool
			_doInit,
			_enableResize,
			_enableMove,
			_enableClose,
			_enableStateChange = true;
		private Size _minSize;
		private StateTypes _state_type = StateTypes.Open;
		private bool _eventTracking;
		private Tween.TweenType _tweenType = Tween.TweenType.Linear;
		private NativeMethods.TRACKMOUSEEVENT _trackMouseEventArgs;
		private EventHandler StateChangedHandlers;
		private EventHandler CloseHandlers;

		#endregion

		#region Constructors & Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskPanel"/> class.
		/// </summary>
		public TaskPanel()
		{
			ShowText = false;
			// _closeHeight is the collapsed target. ChangeState refreshes it from MinimumSize
			// before each collapse.
			this._closeHeight = MinimumSize.Height;
			this.TaskPanelTimer.Interval = EffectTimer.Interval;
			this.TaskPanelTimer.Tick += new EventHandler(TaskPanelTimerTick);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the default path for loading skin data.
		/// </summary>
		/// <value>
		/// The default path.
		/// </value>
		protected override string DefaultSkinPath
		{
			get
			{
				// Check to see if it should inherit from the form.
				if (this.SkinType == SkinType.Inherit)
				{
					SkinnedForm form = this.FindForm() as SkinnedForm;
					if (form != null)
					{
						// Check that there is a task panel path.
						if (!string.IsNullOrEmpty(form.SkinDesign.TaskPanel.Path))
						{
							return form.SkinDesign.TaskPanel.Path;
						}
					}
				}

				return _defaultSkinPath;
			}
		}
		/// <summary>
		/// Gets the default color from which controls are based.
		/// </summary>
		/// <value>
		/// The default color.
		/// </value>
		protected override Color DefaultBaseColor
		{
			get
			{
				// Check to see if it should inherit from the form.
				if (this.BaseColorType == SkinType.Inherit)
				{
					SkinnedForm form = this.FindForm() as SkinnedForm;
					if (form != null)
					{
						// Check that there is a task panel base color.
						if (form.SkinDesign.TaskPanel.BaseColor != Color.Empty)
						{
							return form.SkinDesign.TaskPanel.BaseColor;
						}
					}
				}

				return base.DefaultBaseColor;
			}
		}
		/// <summary>
		/// Gets or sets the path of the skin file.
		/// </summary>
		/// <value>
		/// The skin path.
		/// </value>
		[DefaultValue("Skin_Data_TaskPanel")]
		public override string SkinPath
		{
			get { return base.SkinPath; }
			set { base.SkinPath = value; }
		}
		/// <summary>
		/// Gets or sets the dock.
		/// </summary>
		/// <value>
		/// The dock.
		/// </value>
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set
			{
				base.Dock = value;
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether this <see cref="TaskPanel"/> is resizeable.
		/// </summary>
		/// <value>
		/// The resizeable flag.
		/// </value>
		[DefaultValue(false)]
		public bool EnableResize
		{
			get { return this._enableResize; }
			set { this._enableResize = value; }
		}
		/// <summary>
		/// Gets or sets enable move.
		/// </summary>
		/// <value>
		/// Enable move.
		/// </value>
		[DefaultValue(false)]
		public bool EnableMove
		{
			get { return this._enableMove; }
			set { this._enableMove = value; }
		}
		/// <summary>
		/// Gets or sets enable close.
		/// </summary>
		/// <value>
		/// Enable close.
		/// </value>
		[DefaultValue(false)]
		public bool EnableClose
		{
			get { return this._enableClose; }
			set
			{
				this._enableClose = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the minimum size.
		/// </summary>
		/// <value>
		/// The minimum size.
		/// </value>
		public override Size MinimumSize
		{
			get { return this._minSize; }
			set
			{
				// The width floor is the base minimum plus the state button's offset and width, so
				// the caption button always fits. If either requested dimension is below the
				// floor, the whole floor is used and the requested value is ignored. This reads
				// _stateButton, so the skin must be loaded before MinimumSize is set.
				Size bSize = base.DefaultMinimumSize;

				bSize.Width += this.StateButtonLocation.X + this._stateButton.Size.Width;
				//Reset minimum width if it is too small
				if (value.Width < bSize.Width || value.Height < bSize.Height)
				{
					this._minSize = bSize;
				}
				else
				{
					this._minSize = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the state of the task panel.
		/// </summary>
		/// <value>
		/// The state.
		/// </value>
		public StateTypes State
		{
			get { return this._state_type; }
			set
			{
				// The state is applied when it actually changes and state changes are allowed.
				// Setting the same value again still takes effect when effects are disabled.
				// During initialisation or in design mode, the value is stored regardless. Height
				// changes and the StateChanged event happen only outside design mode and
				// initialisation. EndInit applies the closed state once loading finishes.
				if ((value != this._state_type || this.EffectsEnabled == ExpandedBoolean.False) && this.EnableStateChange || (this._doInit || DesignMode))
				{
					this._state_type = value;

					if (!DesignMode)
					{
						if (!this._doInit)
						{
							this.ChangeState();
							this.OnStateChanged(this, EventArgs.Empty);
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the tween force.
		/// </summary>
		/// <value>
		/// The tween force.
		/// </value>
		[DefaultValue(4)]
		public int TweenForce
		{
			get { return this._tweenForce; }
			set
			{
				if (value >= 1)
				{
					this._tweenForce = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the effect time.
		/// </summary>
		/// <value>
		/// The effect time.
		/// </value>
		[DefaultValue(1000)]
		public int EffectTime
		{
			get { return this._effectTime; }
			set
			{
				if (value > 0)
				{
					this._effectTime = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the type of the tween.
		/// </summary>
		/// <value>
		/// The type of the tween.
		/// </value>
		public Tween.TweenType TweenType
		{
			get { return this._tweenType; }
			set { this._tweenType = value; }
		}
		/// <summary>
		/// Gets or sets enable state change.
		/// Is overridden when the dock is set.
		/// </summary>
		/// <value>
		/// Enable state change.
		/// </value>
		[DefaultValue(true)]
		public bool EnableStateChange
		{
			// Docking always turns off state changes, whatever the stored flag says.
			get { return this._enableStateChange && this.Dock == DockStyle.None; }
			set
			{
				this._enableStateChange = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the text align.
		/// </summary>
		/// <value>
		/// The text align.
		/// </value>
		[DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
		public override ContentAlignment TextAlign
		{
			get { return base.TextAlign; }
			set { base.TextAlign = value; }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Cleans up control resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates if managed resources will be disposed.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Dispose managed objects.
			if (disposing)
			{
				// The button images come from skin data, so this assumes the skin was loaded. The
				// text font may have come from the system fonts too.
				this._stateButton.Dispose();
				this._stateButtonPressed.Dispose();
				this._closeButton.Dispose();
				if (this._textFont != null)
				{
					this._textFont.Dispose();
				}
				if (this.TaskPanelTimer != null)
				{
					this.TaskPanelTimer.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		/// <summary>
		/// Reads the custom control data from the skin file.
		/// </summary>
		/// <param name="typeData">
		/// The XmlNode containing the type data to be read.
		/// </param>
		protected override void ReadTypeData(System.Xml.XmlNode typeData)
		{
			for (System.Xml.XmlNode node = typeData.FirstChild; node != null; node = node.NextSibling)
			{
				switch (node.Name)
				{
					case "Font":
						ReadFontData(node, ref this._textFont, ref this._textColor);
						break;
					case "StateButtonLocation":
						this.StateButtonLocation = Conversions.ParsePoint(node.InnerText);
						break;
					case "CloseButtonLocation":
						this.CloseButtonLocation = Conversions.ParsePoint(node.InnerText);
						break;
					case "CloseButton":
						ReadGraphicButtonData(node, ref this._closeButton);
						break;
					case "StateButton":
						ReadGraphicButtonData(node, ref this._stateButton);
						break;
					case "StateButtonPressed":
						ReadGraphicButtonData(node, ref this._stateButtonPressed);
						break;
				}
			}
		}
		/// <summary>
		/// OnPaint override. Has to draw the control entirely itself.
		/// </summary>
		/// <param name="pevent">
		/// A <see cref="PaintEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnNonClientPaint(PaintEventArgs pevent)
		{
			base.OnNonClientPaint(pevent);

			// The caption text is centred vertically in the top frame strip. Its width stops short
			// of the state button area.
			DrawText(
				this.Text,
				pevent,
				new Rectangle(
					CurrentStructure.Normal.TopLeft.Width,
					(CurrentStructure.Normal.Top.Height - this.Font.Height) / 2,
					this.Width - CurrentStructure.Normal.TopLeft.Width - CurrentStructure.Normal.TopRight.Width - this.StateButtonLocation.X,
					this.Font.Height),
				this._textColor,
				this._textFont);

			// Check if it is able to close.
			if (this.EnableClose)
			{
				// If the state change button is shown, then draw the close button near it.
				Point cLocation = new Point(
					this.Width - CloseButtonLocation.X,
					CloseButtonLocation.Y);
				// If the state change button is not shown, then draw the close button where the system close button would be.
				if (!this.EnableStateChange)
				{
					// Without the state button, the close button moves right by one state button
					// width to take its place. TrackCloseButton applies the same offset, so the
					// drawn and clickable areas match.
					cLocation.X += this._stateButton.Width;
				}

				switch (this._closeButtonState)
				{
					case ControlStates.Hover:
						pevent.Graphics.DrawImageUnscaled(this._closeButton.Hover, cLocation);
						break;
					case ControlStates.Disabled:
						pevent.Graphics.DrawImageUnscaled(this._closeButton.Disabled, cLocation);
						break;
					case ControlStates.Active:
						pevent.Graphics.DrawImageUnscaled(this._closeButton.Active, cLocation);
						break;
					default:
						pevent.Graphics.DrawImageUnscaled(this._closeButton.Normal, cLocation);
						break;
				}
			}

			// Check to see if it is not docked.
			if (this.Dock == DockStyle.None && this.EnableStateChange)
			{
				// Get the location where the open/close button should be placed at.
				Point p = new Point(
					this.Width - this.StateButtonLocation.X,
					this.StateButtonLocation.Y);

				GraphicButton button;

				if (this.State == StateTypes.Open)
				{
					button = this._stateButton;
				}
				else
				{
					button = this._stateButtonPressed;
				}

				switch (this._state)
				{
					case ControlStates.Hover:
						pevent.Graphics.DrawImageUnscaled(button.Hover, p);
						break;
					case ControlStates.Disabled:
						pevent.Graphics.DrawImageUnscaled(button.Disabled, p);
						break;
					case ControlStates.Active:
						pevent.Graphics.DrawImageUnscaled(button.Active, p);
						break;
					default:
						pevent.Graphics.DrawImageUnscaled(button.Normal, p);
						break;
				}
			}
		}
		/// <summary>
		/// On WM_NCHITTEST.
		/// </summary>
		/// <param name="m">
		/// A <see cref="Message"/>.
		/// </param>
		protected override void OnWMNonClientHitTest(ref Message m)
		{
			IntPtr lParam = m.LParam;

			// WM_NCHITTEST packs screen coordinates into lParam, so the hit point and every
			// rectangle below are compared in screen space.
			Point p = new Point(unchecked((int)lParam.ToInt64()));

			// Check to see if it could be resizeable (top must be hit).
			if (this.EnableResize)
			{
				// Check to see if it is docked at the bottom.
				if (this.Dock == DockStyle.Bottom && this.State == StateTypes.Open && !this.TaskPanelTimer.Enabled)
				{
					// Check to see if it lies within the special locations for a bottom docked task panel.
					if (!(this.Parent is FloatingTaskPanelGroup) && !(this.Parent is TaskPanelGroup))
					{
						// Get the rectangle starting at the right edge.
						Rectangle rbr = new Rectangle(
							new Point(
								this.Width - this.CurrentStructure.Normal.BottomRight.Width,
								this.Height - this.CurrentStructure.Normal.BottomRight.Height),
							new Size(
								this.CurrentStructure.Normal.BottomRight.Width,
								this.CurrentStructure.Normal.BottomRight.Height
							)
						);
						// Change to screen coordinated.
						rbr.Location = this.PointToScreen(rbr.Location);
						// PointToScreen maps client coordinates, but the non-client frame lies
						// outside the client area. Subtracting the top-left frame size moves the
						// rectangle into frame coordinates, and TrackState and TrackCloseButton
						// apply the same shift.
						rbr.X -= this.CurrentStructure.Normal.TopLeft.Width;
						rbr.Y -= this.CurrentStructure.Normal.TopLeft.Height;
						// Check to see if the point hit lies inside the rectangle.
						if (Geometry.IsPointInRectangle(p, rbr))
						{
							// Return the HT for a bottom right hit.
							m.Result = (IntPtr)NativeMethods.HT_BRCORNER;
							return;
						}
					}
					else
					{
						// Get the rectangle starting at the left edge.
						Rectangle rbl = new Rectangle(
							new Point(
								this.CurrentStructure.Normal.BottomLeft.Width,
								this.Height - this.CurrentStructure.Normal.BottomRight.Height),
							new Size(
								this.Width - this.CurrentStructure.Normal.BottomLeft.Width - this.CurrentStructure.Normal.BottomRight.Width,
								this.CurrentStructure.Normal.Bottom.Height
							)
						);
						// Change to screen coordinated.
						rbl.Location = this.PointToScreen(rbl.Location);
						rbl.X -= this.CurrentStructure.Normal.TopLeft.Width;
						rbl.Y -= this.CurrentStructure.Normal.TopLeft.Height;
						// Check to see if the point hit lies inside the rectangle.
						if (Geometry.IsPointInRectangle(p, rbl))
						{
							// Return the HT for a bottom hit.
							m.Result = (IntPtr)NativeMethods.HT_BOTTOM;
							return;
						}
					}
				}
			}

			// Get the rectangle starting at the left edge.
			Rectangle tmp = new Rectangle(
				new Point(CurrentStructure.Normal.TopLeft.Width, 0),
				new Size(
					Width - CurrentStructure.Normal.TopLeft.Width - CurrentStructure.Normal.TopRight.Width,
					CurrentStructure.Normal.Top.Height));
			// Change to screen coordinated.
			tmp.Location = this.PointToScreen(tmp.Location);
			tmp.X -= CurrentStructure.Normal.TopLeft.Width;
			tmp.Y -= CurrentStructure.Normal.TopLeft.Height;
			// Check to see if the point hit lies inside the rectangle.
			if (Geometry.IsPointInRectangle(p, tmp))
			{
				// Return the HT for a caption hit.
				m.Result = (IntPtr)NativeMethods.HT_CAPTION;
			}
		}
		/// <summary>
		/// Raises the <see cref="E:StateButtonClick"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnStateButtonClick(object sender, EventArgs e)
		{
			if (this.State == StateTypes.Open)
			{
				this.State = StateTypes.Closed;
				return;
			}
			this.State = StateTypes.Open;
		}
		/// <summary>
		/// Raises the <see cref="E:CloseButtonClick"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnCloseButtonClick(object sender, EventArgs e)
		{
			// The panel is hidden before Close is raised. Hiding it already triggers a parent
			// rearrange in OnVisibleChanged.
			this.Visible = false;
			this.OnClose(this, EventArgs.Empty);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.EnabledChanged"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			// When the task panel is disabled.
			if (this.Enabled)
			{
				this._state = ControlStates.Normal;
				this._closeButtonState = ControlStates.Normal;
			}
			else
			{
				this._state = ControlStates.Disabled;
				this._closeButtonState = ControlStates.Disabled;
			}

			base.OnEnabledChanged(e);
		}
		/// <summary>
		/// On TaskPanel.VisibleChanged.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/>.
		/// </param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			// A task panel group lays out its children, so showing or hiding a panel asks the
			// parent to rearrange them.
			if (this.Parent != null)
			{
				if (this.Parent is TaskPanelGroup)
				{
					TaskPanelGroup parent = (TaskPanelGroup)this.Parent;
					parent.ArrangeTaskPanels();
				}
				if (this.Parent is FloatingTaskPanelGroup)
				{
					FloatingTaskPanelGroup parent = (FloatingTaskPanelGroup)this.Parent;
					parent.ArrangeTaskPanels();
				}
			}

			base.OnVisibleChanged(e);
		}
		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">
		/// The Windows Message to process.
		/// </param>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case NativeMethods.WM_GETMINMAXINFO:
					NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)m.GetLParam(typeof(NativeMethods.MINMAXINFO));
					// The minimum tracking size follows MinimumSize, so interactive resizing
					// cannot go below the caption and button floor.
					mmi.ptMinTrackSize = new Point(MinimumSize.Width, this.MinimumSize.Height);
					Marshal.StructureToPtr(mmi, m.LParam, true);
					m.Result = IntPtr.Zero;
					break;
				case NativeMethods.WM_NCLBUTTONDOWN:
					// A caption press goes first to the state button, then the close button. The
					// default handler, which starts a native move, runs only when neither button
					// was hit, moving is enabled, the parent is not a task panel group, and no
					// animation is running.
					if (m.WParam == (IntPtr)NativeMethods.HT_CAPTION)
					{
						bool a = TrackState(m.LParam, Activity.Pressing) || TrackCloseButton(m.LParam, Activity.Pressing);

						if (!a && (this.EnableMove && !(this.Parent is FloatingTaskPanelGroup) && !(this.Parent is TaskPanelGroup) && !this.TaskPanelTimer.Enabled))
						{
							base.WndProc(ref m);
						}
					}
					else
					{
						base.WndProc(ref m);
					}

					this.InvalidateOnStateChange();
					break;
				case NativeMethods.WM_NCLBUTTONDBLCLK:
					// Double-clicking the caption toggles the state just like the state button
					// does.
					if (!this.EnableStateChange)
					{
						break;
					}
					// Invoke the state change event.
					this.OnStateButtonClick(this, EventArgs.Empty);
					break;
				case NativeMethods.WM_NCLBUTTONUP:
					// Button states are reset before hit-testing the release. A release over a
					// button fires its click, so a press that began elsewhere and ends on a button
					// still counts.
					this._state = ControlStates.Normal;
					this._closeButtonState = ControlStates.Normal;
					this.TrackState(m.LParam, Activity.Leaving);
					this.TrackCloseButton(m.LParam, Activity.Leaving);
					this.InvalidateOnStateChange();
					base.WndProc(ref m);
					break;
				case NativeMethods.WM_NCMOUSEMOVE:
					// Asking for a WM_NCMOUSELEAVE here makes sure hover states are cleared when
					// the pointer leaves the frame.
					this.TME();
					// Hover is tracked only for a button that is already out of its normal state,
					// so moving the mouse alone does not light up a button.
					if (this._state != ControlStates.Normal)
					{
						this.TrackState(m.LParam, Activity.Moving);
					}
					if (this._closeButtonState != ControlStates.Normal && this.EnableClose)
					{
						this.TrackCloseButton(m.LParam, Activity.Moving);
					}
					this.InvalidateOnStateChange();
					base.WndProc(ref m);
					break;
				case NativeMethods.WM_NCMOUSELEAVE:
					this._state = ControlStates.Normal;
					this._closeButtonState = ControlStates.Normal;
					this.InvalidateOnStateChange();
					// Tracking ends when the leave message arrives, so the next non-client move
					// must request it again.
					TME_Leave();
					base.WndProc(ref m);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseLeave"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			this._state = ControlStates.Normal;
			this._closeButtonState = ControlStates.Normal;
			this.Invalidate();

			base.OnMouseLeave(e);
		}
		/// <summary>
		/// Sets the effect frame rate. The higher the frame rate, the smoother the animation looks,
		/// but the more CPU intensive it is.
		/// </summary>
		/// <param name="fps">
		/// A <see cref="T:Byte"/>.
		/// </param>
		public override void SetEffectFPS(Byte fps)
		{
			base.SetEffectFPS(fps);
			// Keep the animation timer in step with the base effect frame rate.
			TaskPanelTimer.Interval = EffectTimer.Interval;
		}
		/// <summary>
		/// Makes the control repaint if the state button or the close button changes state.
		/// </summary>
		protected void InvalidateOnStateChange()
		{
			// check to see if a hover state has started or stopped
			if (this._lastState != this._state || this._lastCloseButtonState != this._closeButtonState)
			{
				this._lastState = this._state;
				this._lastCloseButtonState = this._closeButtonState;
				// repaint!
				this.Invalidate();
			}
		}
		/// <summary>
		/// Tracks the mouse if was once it left its original position.
		/// </summary>
		private void TME()
		{
			if (!this._eventTracking)
			{
				this._eventTracking = true;
				if (this._trackMouseEventArgs == null)
				{
					this._trackMouseEventArgs = new NativeMethods.TRACKMOUSEEVENT();
					// This sets the TrackMouseEvent flag combination used for non-client leave
					// tracking. The handle is stored once, when the structure is first created.
					this._trackMouseEventArgs.dwFlags = 19;
					this._trackMouseEventArgs.hwndTrack = this.Handle;
				}
				NativeMethods.TrackMouseEvent(this._trackMouseEventArgs);
			}
		}
		/// <summary>
		/// Stops keeping track of the mouse.
		/// </summary>
		private void TME_Leave()
		{
			this._eventTracking = false;
		}
		/// <summary>
		/// Raises the <see cref="Control.Invalidated" /> event.
		/// </summary>
		/// <param name="e">A <see cref="InvalidateEventArgs" /> that contains the event data.</param>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
		}

		#endregion

		#region Task Panel Specific

		/// <summary>
		/// Occurs when [state changed].
		/// </summary>
		public event EventHandler StateChanged
		{
			// The handler list is swapped atomically with compare-and-exchange and retried until
			// no other thread changed it in between.
			add
			{
				// can be called by event invoker and die on multi threads, so lock
				EventHandler prev, current, next;
				do
				{
					prev = StateChangedHandlers;
					next = prev + value;
					current = System.Threading.Interlocked.CompareExchange(ref StateChangedHandlers, next, prev);
					// it should only quit when no other threads have been trying to mod StateChangedHandlers
				}
				while (current != prev);
			}
			remove
			{
				EventHandler prev, current, next;
				do
				{
					prev = StateChangedHandlers;
					next = prev - value;
					current = System.Threading.Interlocked.CompareExchange(ref StateChangedHandlers, next, prev);
				}
				while (current != prev);
			}
		}
		/// <summary>
		/// Raises the <see cref="E:StateChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		public virtual void OnStateChanged(object sender, EventArgs e)
		{
			// if it has subscribers
			if (StateChangedHandlers != null)
			{
				// then raise it
				StateChangedHandlers(sender, e);
			}
		}

		/// <summary>
		/// Occurs when [close].
		/// </summary>
		public event EventHandler Close
		{
			add
			{
				// can be called by event invoker and die on multi threads, so lock
				EventHandler prev, current, next;
				do
				{
					prev = CloseHandlers;
					next = prev + value;
					current = System.Threading.Interlocked.CompareExchange(ref CloseHandlers, next, prev);
					// it should only quit when no other threads have been trying to mod CloseHandlers
				}
				while (current != prev);
			}
			remove
			{
				EventHandler prev, current, next;
				do
				{
					prev = CloseHandlers;
					next = prev - value;
					current = System.Threading.Interlocked.CompareExchange(ref CloseHandlers, next, prev);
				}
				while (current != prev);
			}
		}
		/// <summary>
		/// Raises the <see cref="E:Close"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		public virtual void OnClose(object sender, EventArgs e)
		{
			// if it has subscribers
			if (CloseHandlers != null)
			{
				// then raise it
				CloseHandlers(sender, e);
			}
		}

		/// <summary>
		/// Does the state change.
		/// </summary>
		protected void ChangeState()
		{
			// Special checks for when it is loading the task panel
			if (_doInit)
			{
				switch (this.State)
				{
					case StateTypes.Open:
						break;
					case StateTypes.Closed:
						this._openHeight = Height;
						this.Height = MinimumSize.Height;
						break;
				}
				return;
			}

			// Reset the animation clock. Progress in TaskPanelTimerTick is measured from this
			// moment.
			this._tickCount = Environment.TickCount;

			// If effects are disabled.
			if (this.EffectsEnabled == ExpandedBoolean.False)
			{
				switch (this.State)
				{
					case StateTypes.Open:
						this.Height = this._openHeight;
						break;
					case StateTypes.Closed:
						this._closeHeight = MinimumSize.Height;
						this._openHeight = Height;
						this.Height = this._closeHeight;
						break;
				}
				return;
			}

			switch (State)
			{
				case StateTypes.Open:
					// Each animation starts from the current height, so a reversal in the middle
					// continues smoothly instead of jumping.
					this._startingHeight = Height;
					this.TaskPanelTimer.Start();
					break;
				case StateTypes.Closed:
					this._closeHeight = MinimumSize.Height;
					// Only remember the open height if the task panel is not currently using the timer.
					if (!TaskPanelTimer.Enabled)
					{
						this._openHeight = Height;
					}
					this._startingHeight = Height;
					this.TaskPanelTimer.Start();
					break;
			}
		}
		/// <summary>
		/// Called when the TaskPanelTimer ticks.
		/// </summary>
		/// <param name="sender">
		/// The source of the <see cref="Event"/>.
		/// </param>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected void TaskPanelTimerTick(Object sender, EventArgs e)
		{
			int sysTick = Environment.TickCount;
			// Progress is the elapsed milliseconds since ChangeState divided by the effect time.
			// For example, 250 ms into a 1000 ms effect gives 0.25. EffectTime rejects values of
			// zero or less, so this division has a positive divisor.
			float value = (float)(sysTick - this._tickCount) / (float)this._effectTime;

			// Clamping at 1 makes the last frame land exactly on the target height, which lets the
			// comparisons below stop the timer.
			if (value > 1)
			{
				value = 1;
			}
			switch (this.State)
			{
				case StateTypes.Open:
					// Eased height for opening: the tween output scales the gap from the starting
					// height up to the open height. For example, with a start of 24, an open
					// height of 200 and an eased value of 0.25, the height is 24 + 0.25 * 176 =
					// 68.
					this.Height = ((int)(Tween.Ease(this.TweenType, value, this._tweenForce) * (this._openHeight - this._startingHeight) + this._startingHeight));
					// The timer stops only once the height reaches the open height. Reversing
					// direction mid-animation restarts from the current height, because
					// ChangeState resets the starting height and tick count.
					if (this.Height >= this._openHeight)
					{
						this.TaskPanelTimer.Enabled = false;
					}
					break;

				case StateTypes.Closed:
					// Eased height for closing: the tween output at progress 0..1 scales the gap
					// from the starting height down to the closed height. For example, with a
					// start of 200, a closed height of 24 and an eased value of 0.5, the height is
					// 200 + 0.5 * (24 - 200) = 112.
					this.Height = ((int)(Tween.Ease(this.TweenType, value, this._tweenForce) * (this._closeHeight - this._startingHeight) + this._startingHeight));
					if (this.Height <= this._closeHeight)
					{
						this.TaskPanelTimer.Enabled = false;
					}
					break;
			}
		}
		/// <summary>
		/// Called when moving.
		/// </summary>
		/// <param name="e">
		/// An <see cref="EventArgs"/> that contains the event data.
		/// </param>
		protected override void OnMove(EventArgs e)
		{
			// Moving redraws the non-client frame, which is painted relative to the panel.
			Invalidate(false);
			base.OnMove(e);
		}
		/// <summary>
		/// Call this method before initiation starts.
		/// </summary>
		public void BeginInit()
		{
			this._doInit = true;
		}
		/// <summary>
		/// Call this method after initiation has finished.
		/// </summary>
		public void EndInit()
		{
			this._doInit = false;
			// The height set by the designer code is taken as the open height before any collapse
			// happens.
			this._openHeight = Height;

			if (!DesignMode)
			{
				// If the task panel state is closed.
				if (this.State == StateTypes.Closed)
				{
					// Disable any effects.
					ExpandedBoolean beTemp = this.EffectsEnabled;
					this.EffectsEnabled = ExpandedBoolean.False;
					// Change the state to let it change its height to match the minimum.
					ChangeState();
					// Reposition each control.
					foreach (Control c in this.Controls)
					{
						// Child controls are shifted up by the collapsed amount: open height minus
						// the skin's top and bottom frame heights. For example, with an open
						// height of 200, a top of 24 and a bottom of 4, each child moves up by
						// 172.
						c.Location = new Point(c.Location.X, c.Location.Y - this._openHeight + CurrentStructure.Normal.Top.Height + CurrentStructure.Normal.Bottom.Height);
					}
					// Restore effects.
					this.EffectsEnabled = beTemp;
				}
			}
		}

		#endregion

		#region Resizing Type

		/// <summary>
		/// Process the resize stuff. Returns if at least one fine area has been clicked.
		/// </summary>
		private bool TrackState(IntPtr mPos, Activity state)
		{
			// With state changes disabled, the state button is neither drawn nor hit-tested.
			if (!this.EnableStateChange)
			{
				return false;
			}

			bool ret;

			Point pPos = new Point(unchecked((int)mPos.ToInt64()));

			// Get rectangle area for the state button.
			Rectangle pr = new Rectangle(
				new Point(
					this.Width - this.StateButtonLocation.X,
					this.StateButtonLocation.Y),
				this._stateButton.Normal.Size);
			// Change to screen coordinates and adjust.
			pr.Location = this.PointToScreen(pr.Location);
			pr.X -= CurrentStructure.Normal.TopLeft.Width;
			pr.Y -= CurrentStructure.Normal.TopLeft.Height;
			// Check to see if the mouse is inside the rectangle.
			if (Geometry.IsPointInRectangle(pPos, pr))
			{
				switch (state)
				{
					case Activity.Moving:
						this._state = ControlStates.Hover;
						break;
					case Activity.Pressing:
						this._state = ControlStates.Active;
						break;
					case Activity.Leaving:
						// Invoke the state change event.
						this.OnStateButtonClick(new object(), EventArgs.Empty);
						this._state = ControlStates.Normal;
						break;
				}

				ret = true;
			}
			else
			{
				ret = false;
				this._state = ControlStates.Normal;
			}

			return ret;
		}
		private bool TrackCloseButton(IntPtr mPos, Activity state)
		{
			bool ret = false;

			if (this.EnableClose)
			{
				// Get the mouse position.
				Point pPos = new Point(unchecked((int)mPos.ToInt64()));

				// Get rectangle area for the close button.
				Rectangle pr = new Rectangle(
					new Point(
						this.Width - CloseButtonLocation.X,
						CloseButtonLocation.Y),
					this._closeButton.Normal.Size);
				// Change to screen coordinates and adjust.
				pr.Location = this.PointToScreen(pr.Location);
				pr.X -= CurrentStructure.Normal.TopLeft.Width;
				pr.Y -= CurrentStructure.Normal.TopLeft.Height;
				// If the state change button is not show, treat the close button where the system close button would be.
				if (!this.EnableStateChange)
				{
					pr.X += this._stateButton.Width;
				}

				// Check to see if the mouse is inside the rectangle.
				if (Geometry.IsPointInRectangle(pPos, pr))
				{
					switch (state)
					{
						case Activity.Moving:
							this._closeButtonState = ControlStates.Hover;
							break;
						case Activity.Pressing:
							this._closeButtonState = ControlStates.Active;
							break;
						case Activity.Leaving:
							// Invoke the close event.
							this.OnCloseButtonClick(new object(), EventArgs.Empty);
							this._closeButtonState = ControlStates.Normal;
							break;
					}

					ret = true;
				}
				else
				{
					this._closeButtonState = ControlStates.Normal;
				}
			}

			return ret;
		}

		#endregion
	}
}
