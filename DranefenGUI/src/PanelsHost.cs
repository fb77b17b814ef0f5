/*
 * Hosts a stack of HostedPanel children and shows one at a time. Every child is pinned to the
 * client origin and sized to the client area. Handlers attached when a child is added snap it back
 * whenever it moves or resizes, and return it if it is given another parent. SelectedPanel,
 * SelectedIndex and SelectPanel all route through the SelectedPanel setter. That setter stores the
 * choice, raises SelectedPanelChanging, shows the chosen panel, hides every other HostedPanel,
 * then raises SelectedPanelChanged. Removing the selected panel moves the selection to the first
 * remaining child.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;

namespace Dranefen.GUI
{
    [Designer(typeof(Dranefen.GUI.Design.PanelsHostDesigner))]
    public class PanelsHost : System.Windows.Forms.Panel
    {
        #region Fields (3)

        /// <summary>
        /// The currently shown panel; null until a panel is selected.
        /// </summary>
        private HostedPanel sPanel;

        #endregion Fields

        #region Delegates and Events (3)

        #region Delegates (2)

        public delegate void SelectedPanelChangedHandler(object sender, HostedPanelEventArgs e);

        #endregion Delegates

        #region Events (2)

        /// <summary>
        /// Both events receive the newly selected panel. Changing is raised after the new value is
        /// already stored, so its handlers see the new selection through SelectedPanel.
        /// </summary>
        public event SelectedPanelChangedHandler SelectedPanelChanged;

        public event SelectedPanelChangedHandler SelectedPanelChanging;

        #endregion Events

        #endregion Delegates and Events

        #region Properties (3)

        /// <summary>
        /// Exposes the same Controls collection under a panel-specific name, hidden from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.Control.ControlCollection HostedPanels
        {
            get
            {
                return Controls;
            }
        }

        [Editor(typeof(Dranefen.GUI.Editors.HostedPanelsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual HostedPanel SelectedPanel
        {
            get
            {
                return sPanel;
            }
            set
            {
                // A null value is ignored without error, a panel owned by another parent throws,
                // and re-selecting the current panel does nothing.
                if (value != null)
                {
                    if (value.Parent == this)
                    {
                        if (value != this.SelectedPanel)
                        {
                            this.sPanel = value;
                            this.OnSelectedPanelChanging(this, new HostedPanelEventArgs(this.sPanel));
                            this.sPanel.Visible = true;

                            // Only HostedPanel children are hidden; any other child type keeps its
                            // visibility.
                            foreach (Control c in Controls)
                                if (c is HostedPanel)
                                {
                                    HostedPanel panel = c as HostedPanel;
                                    if (panel != this.sPanel)
                                        panel.Visible = false;
                                }
                            this.OnSelectedPanelChanged(this, new HostedPanelEventArgs(this.sPanel));
                        }
                    }
                    else
                        throw new Exception("The specified Panel is not in this PanelsHost");
                }
            }
        }

        public virtual int SelectedIndex
        {
            get
            {
                // Returns -1 while nothing is selected.
                if (SelectedPanel != null)
                    return SelectedPanel.Index;
                else
                    return -1;
            }
            set
            {
                // Out-of-range indexes are ignored. For example, with 3 children a value of 3
                // changes nothing. A child that is not a HostedPanel becomes null through "as" and
                // is ignored by the setter.
                if (value >= 0 && value < Controls.Count)
                    SelectedPanel = Controls[value] as HostedPanel;
            }
        }

        #endregion Properties

        #region Nested Classes (1)

        /// <summary>
        /// Carries the panel that has just become selected.
        /// </summary>
        public sealed class HostedPanelEventArgs : System.EventArgs
        {
            #region Fields (1)

            public HostedPanel SelectedPanel;

            #endregion Fields

            #region Constructors (1)

            public HostedPanelEventArgs(HostedPanel selectedPanel)
            {
                this.SelectedPanel = selectedPanel;
            }

            #endregion Constructors
        }

        #endregion Nested Classes

        #region Methods (9)

        // Protected Methods (5) 

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Rejects non-HostedPanel children except in a TabbedPanelsHost. Only HostedPanel
            // children get handlers and reach base.OnControlAdded.
            if (!(this is TabbedPanelsHost) && !(e.Control is HostedPanel))
                throw new Exception("You can only add objects of type HostedPanel, to objects of type HostedPanelsHost");

            if (e.Control is HostedPanel)
            {
                // These handlers keep the child filling the host: a move resets Location, a resize
                // resets Size, and reparenting is undone.
                e.Control.Move += new EventHandler(Control_Move);

                e.Control.SizeChanged += new EventHandler(Control_SizeChanged);
                e.Control.ParentChanged += new EventHandler(Control_ParentChanged);

                // Calling the handlers directly applies the fill layout to the new child before
                // any event fires.
                Control_SizeChanged(e.Control, System.EventArgs.Empty);
                Control_Move(e.Control, System.EventArgs.Empty);

                base.OnControlAdded(e);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // When the selected panel is removed, the first remaining child is selected. If no
            // controls remain, the selection is left as it is.
            if (SelectedPanel == e.Control)
                if (this.Controls.Count > 0)
                    if (this.Controls[0] != null)
                        SelectedPanel = (HostedPanel)this.Controls[0];

            base.OnControlRemoved(e);
        }

        protected void Control_ParentChanged(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            // A null parent (removal) is allowed; any other parent is replaced with this host.
            if (c.Parent != null)
                if (c.Parent != this)
                    c.Parent = this;
        }

        protected virtual void Control_SizeChanged(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            // Forces the child back to the full client size. Setting an unchanged size does not
            // raise SizeChanged again, so this does not loop.
            c.Size = ClientRectangle.Size;
        }

        protected virtual void Control_Move(object sender, System.EventArgs e)
        {
            Control c = (Control)sender;
            c.Location = new System.Drawing.Point(0, 0);
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Resize all Hostedpanales
            foreach (System.Windows.Forms.Control c in this.Controls)
            {
                // Keeps every hosted panel matching the new client size.
                if (c is HostedPanel)
                    c.Size = this.ClientRectangle.Size;
            }
            base.OnResize(e);
        }
        // Public Methods (4) 

        public void SelectPanel(string name)
        {
            foreach (Control c in this.Controls)
            {
                // The direct cast assumes every child is a HostedPanel, which OnControlAdded
                // enforces outside TabbedPanelsHost.
                HostedPanel panel = (HostedPanel)c;

                // The first panel whose Name matches is selected; with no match the selection
                // stays unchanged.
                if (panel.Name == name)
                {
                    SelectedPanel = panel;
                    return;
                }
            }
        }

        #region Event Methods (2)

        public virtual void OnSelectedPanelChanged(object sender, HostedPanelEventArgs e)
        {
            // Raises only when there are subscribers; the same pattern is used for
            // SelectedPanelChanging below.
            if (SelectedPanelChanged != null)
                SelectedPanelChanged(sender, e);
        }

        public virtual void OnSelectedPanelChanging(object sender, HostedPanelEventArgs e)
        {
            if (SelectedPanelChanging != null)
                SelectedPanelChanging(sender, e);
        }

        #endregion Event Methods

        #endregion Methods
    }
}
