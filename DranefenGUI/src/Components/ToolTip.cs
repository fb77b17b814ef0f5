/*
 * Shows a custom tooltip window for registered controls once the pointer rests on them. SetToolTip
 * stores each control's text and hooks its mouse move, leave, click and focus-loss events. Every
 * move to a new location hides the window, records the control as the source and touches an idle
 * command. When that command raises Idle, the visibility check runs through InvokeManager on the
 * source, confirms the pointer is still inside it and places the window below the cursor within
 * the screen's working area. The check and OnClose share one lock, so showing and hiding the
 * window don't interleave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Dranefen.General;

namespace Dranefen.GUI.Components
{
    /// <summary>
    /// Provides advanced <see cref="T:System.Windows.Forms.Tooltip"/>.
    /// </summary>
    [ProvideProperty( "ToolTip", typeof( Control ) )]
    public sealed class ToolTip : Component, IExtenderProvider
    {
        /// <summary>
        /// Holds only controls with a non-empty tip, and each key has its event handlers attached
        /// exactly once.
        /// </summary>
        private Dictionary<Control, string> tipsDictionary = new Dictionary<Control, string>();
        private OnIdleCommand idleCommand;
        private ToolTipWindow window;
        private Control source;
        private object lockObject = new object();
        /// <summary>
        /// Last pointer location seen by parent_MouseMove, used to tell a real move from a repeated
        /// move event at the same point.
        /// </summary>
        private Point prevLoc = Point.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolTip"/> class.
        /// </summary>
        public ToolTip()
        {
            Initialize();
        }
        /// <summary>
        /// Releases all resources used by this <see cref="T:System.ComponentModel.Component"/>.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                // Clearing the source makes a pending idle check return without showing the
                // window.
                source = null;
                window.Dispose();
                tipsDictionary.Clear();
            }

            base.Dispose( disposing );
        }
        /// <summary>
        /// Gets the tooltip shown when the pointer rests on the specified control.
        /// </summary>
        public String GetToolTip( Control parent )
        {
            if ( this.tipsDictionary.ContainsKey( parent ) )
            {
                return this.tipsDictionary[parent];
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Sets the tooltip to show when the pointer rests on the specified control.
        /// </summary>
        public void SetToolTip( Control parent, String value )
        {
            // A null or empty value unregisters the control, so GetToolTip returns an empty string
            // for it afterwards.
            if ( string.IsNullOrEmpty( value ) )
            {
                if ( this.tipsDictionary.ContainsKey( parent ) )
                {
                    parent.MouseMove -= new MouseEventHandler( this.parent_MouseMove );
                    parent.MouseLeave -= new EventHandler( this.On_MouseClickLeaveLost );
                    parent.Click -= new EventHandler( this.On_MouseClickLeaveLost );
                    parent.LostFocus -= new EventHandler( this.On_MouseClickLeaveLost );
                    tipsDictionary.Remove( parent );
                }
            }
            else
            {
                // Handlers are attached only on first registration; later calls replace the text,
                // so repeated SetToolTip calls never stack duplicate subscriptions.
                if ( !tipsDictionary.ContainsKey( parent ) )
                {
                    tipsDictionary.Add( parent, value );
                    parent.MouseMove += new MouseEventHandler( this.parent_MouseMove );
                    parent.MouseLeave += new EventHandler( this.On_MouseClickLeaveLost );
                    parent.Click += new EventHandler( this.On_MouseClickLeaveLost );
                    parent.LostFocus += new EventHandler( this.On_MouseClickLeaveLost );
                }
                else
                {
                    this.tipsDictionary[parent] = value;
                }
            }
        }

        private void Initialize()
        {
            this.window = new ToolTipWindow();
            this.idleCommand = new OnIdleCommand( 400 );
            this.idleCommand.Idle += delegate( object sender, EventArgs e )
            {
                // The check runs through InvokeManager on the source control rather than directly
                // in the Idle handler.
                InvokeManager.Generic.InvokeMethod( this.source, new InvokeHandler( this.CheckToolTipVisibility ) );
            };
        }
        private void parent_MouseMove( object sender, MouseEventArgs e )
        {
            // OnClose clears the source, so the source must be assigned after this call, not
            // before it.
            if ( this.prevLoc != e.Location )
            {
                this.OnClose();
            }

            this.source = sender as Control;
            this.idleCommand.Touch();
            this.prevLoc = e.Location;
        }
        /// <summary>
        /// Called when [mouse click, leave or lost].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void On_MouseClickLeaveLost( object sender, EventArgs e )
        {
            this.OnClose();
        }

        private void CheckToolTipVisibility()
        {
            // The source is null when the tip was closed since the last move, so there is nothing
            // to show.
            if ( this.source == null ) { return; }
            object @lock = this.lockObject;
            Monitor.Enter( @lock );
            try
            {
                // A local copy keeps the same control for the rest of the check, even if OnClose
                // clears the field meanwhile.
                Control source = this.source;
                if ( this.tipsDictionary.ContainsKey( source ) )
                {
                    // The pointer may have left the control before the idle check ran; the tip
                    // shows only while it is still inside.
                    if ( Geometry.IsPointInRectangle( source.PointToClient( Control.MousePosition ), new Rectangle( Point.Empty, source.Size ) ) )
                    {
                        this.window.SetToolTip( this.tipsDictionary[source] );
                        Point point = Control.MousePosition;
                        // Moves the point below the cursor's lowest drawn pixel: with a 32-pixel
                        // cursor and hotspot Y of 0 the point drops 32 pixels.
                        point.Offset( 0, Cursor.Current.Size.Height - Cursor.Current.HotSpot.Y );
                        Rectangle workingArea = Screen.GetWorkingArea( point );
                        if ( point.X < 0 )
                        {
                            point.X = 0;
                        }
                        if ( ( point.X + this.window.Width ) > ( workingArea.Width + workingArea.X ) )
                        {
                            point.X = ( workingArea.Width + workingArea.X ) - this.window.Width;
                        }
                        // When the window would pass the working area's bottom, it moves up by
                        // twice the offset; in the 32-pixel example the point ends 32 pixels above
                        // the pointer.
                        if ( ( point.Y + this.window.Height ) > ( workingArea.Height + workingArea.Y ) )
                        {
                            point.Offset( 0, -( Cursor.Current.Size.Height - Cursor.Current.HotSpot.Y ) * 2 );
                        }
                        this.window.Location = point;
                        this.window.Show();
                    }
                }
            }
            finally
            {
                Monitor.Exit( @lock );
            }
        }
        private void OnClose()
        {
            // Stopping the idle command first keeps a pending Idle from reshowing the window just
            // hidden.
            this.idleCommand.Stop();
            this.source = null;
            object @lock = this.lockObject;
            Monitor.Enter( @lock );
            try
            {
                this.window.Hide();
            }
            finally
            {
                Monitor.Exit( @lock );
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can extend control after checking value assigned to <paramref name="extendee"/>.
        /// </summary>
        public bool CanExtend( Object extendee )
        {
            // Any control except a form gets the ToolTip property in the designer.
            return ( ( extendee is Control )
                && !( extendee is ToolTip || extendee is Form ) );
        }
    }
}
