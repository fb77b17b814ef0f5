/*
 * Represents one page inside a PanelsHost and holds its tab's image, width, visibility and font
 * colour. Each setter stores the new value and, when the parent is a TabbedPanelsHost, asks it to
 * re-lay out the tabs or reapply the colour; Text does the same. Index, SelectedPanel and ToString
 * read or forward through the host that Host finds, falling back to -1, null or the base
 * description when the panel is not hosted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Dranefen.GUI.Editors;
using Dranefen.GUI.Design;

namespace Dranefen.GUI
{
    /// <summary>
    ///     Hosted Panel for Panels Host Controls.
    /// </summary>
    [Designer(typeof(HostedPanelDesigner))]
    [ToolboxItem(false)]
    public class HostedPanel : Panel
    {
        /// <summary>
        /// Tab settings backing the properties below; the width, visibility and colour start at the
        /// same values as their DefaultValue attributes.
        /// </summary>
        private Bitmap i_Image = null;
        private int i_TabWidth = 100;
        private bool i_TabVisible = true;
        private Color i_TabFontColor = Color.Empty;

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public HostedPanel()
            : base()
        {

        }

        /// <summary>
        ///     Get Parent as Hosted Control, returns null in other cases.
        /// </summary>
        [Browsable(false)]
        public PanelsHost Host
        {
            get
            {
                // Returns null when there is no parent or the parent is not a PanelsHost.
                if (this.Parent != null)
                {
                    // Safe cast: any non-PanelsHost parent yields null.
                    return this.Parent as PanelsHost;
                }
                return null;
            }
        }

        /// <summary>
        ///     Image of the tab
        /// </summary>
        public Bitmap Image
        {
            get
            {
                return (i_Image);
            }
            set
            {
                // A new image triggers a tab relayout in a TabbedPanelsHost and, unlike the other
                // tab settings, a repaint of the panel itself.
                i_Image = value;
                if (this.Parent != null)
                {
                    if (this.Parent is TabbedPanelsHost)
                    {
                        ((TabbedPanelsHost)(this.Parent)).RepositionControls();
                    }
                }
                this.Invalidate();
            }
        }

        /// <summary>
        ///     Width of the tab
        /// </summary>
        [DefaultValue(100)]
        public int TabWidth
        {
            get
            {
                return (i_TabWidth);
            }
            set
            {
                // The value is stored as given with no range check; a tabbed host then re-lays out
                // its tabs.
                i_TabWidth = value;
                if (this.Parent != null)
                {
                    if (this.Parent is TabbedPanelsHost)
                    {
                        ((TabbedPanelsHost)(this.Parent)).RepositionControls();
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or Sets Tab Visible.
        /// </summary>
        [DefaultValue(true)]
        public bool TabVisible
        {
            get
            {
                return (i_TabVisible);
            }
            set
            {
                // Only the tab flag changes here; the panel's own visibility is not touched, and a
                // tabbed host re-lays out.
                i_TabVisible = value;
                if (this.Parent != null)
                {
                    if (this.Parent is TabbedPanelsHost)
                    {
                        ((TabbedPanelsHost)(this.Parent)).RepositionControls();
                    }
                }
            }
        }

        /// <summary>
        ///     font color for tabs
        /// </summary>
        [DefaultValue(typeof(Color), "Empty")]
        public Color TabFontColor
        {
            get
            {
                return (i_TabFontColor);
            }
            set
            {
                // Only a real change is stored and reapplied, and it goes to this panel's tab
                // through ApplyForeColor rather than through a full relayout.
                if (i_TabFontColor != value)
                {
                    i_TabFontColor = value;
                    if (this.Parent != null)
                    {
                        if (this.Parent is TabbedPanelsHost)
                        {
                            ((TabbedPanelsHost)(this.Parent)).ApplyForeColor(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or Sets the panel position
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get
            {
                // Position in the host's HostedPanels list, or -1 when not hosted; the setter
                // ignores its value and the property is hidden from serialization.
                if (this.Host != null)
                {
                    return (this.Host.HostedPanels.IndexOf(this));
                }
                return -1;
            }
            set
            {
                // Do Nothing
            }
        }

        /// <summary>
        ///     delegates to Control.Text, exists to reset DesignerSerialization*Attributes
        /// </summary>
        [
        Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Bindable(true)
        ]
        public override string Text
        {
            get
            {
                return (base.Text);
            }
            set
            {
                // A change of Text re-lays out a tabbed host, just as the other tab settings do.
                base.Text = value;
                if ((this.Parent != null) && (this.Parent is TabbedPanelsHost))
                {
                    ((TabbedPanelsHost)(this.Parent)).RepositionControls();
                }
            }
        }

        /// <summary>
        ///     Get or Set the selected Panel
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Editor(typeof(HostedPanelsEditor), typeof(UITypeEditor))]
        [Browsable(false)]
        public HostedPanel SelectedPanel
        {
            get
            {
                // Reads and writes pass through to the host's SelectedPanel; without a host, get
                // returns null and set is ignored.
                if (this.Host != null)
                {
                    return this.Host.SelectedPanel;
                }
                return null;
            }
            set
            {
                if (this.Host != null)
                {
                    this.Host.SelectedPanel = value;
                }
            }
        }

        /// <summary>
        ///     Returns a description of the panel
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example: Text "Main", Name "panel1" at host index 0 gives "[ PANEL = 0 ] Main
            // (panel1)"; empty Text gives just the name, and an unhosted panel gets the base
            // description.
            string sPanelName = this.Name;
            if (!string.IsNullOrEmpty(this.Text))
            {
                sPanelName = string.Format("{0} ({1})", this.Text, this.Name);
            }
            if (this.Host != null)
            {
                return string.Format("[ PANEL = {0} ] {1}", this.Host.HostedPanels.IndexOf(this), sPanelName);
            }
            return base.ToString();
        }
    }
}
