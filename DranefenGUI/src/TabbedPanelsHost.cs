using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    /// <summary>
    ///     A control that hosts several <see cref="HostedPanel"/>s. Switch the visibility of those by clicking their tabs.
    /// </summary>
    public sealed class TabbedPanelsHost : PanelsHost, ISupportInitialize
    {
        private bool                      m_Initializing;
        private Color                     m_BorderColor     = Color.FromArgb(204, 204, 204);
        private Color                     m_BackColor       = Color.White;
        private Size                      m_ItemSize        = new Size(100, 30);
        private Dictionary<HostedPanel, TabButton> m_HostedPanels    = new Dictionary<HostedPanel, TabButton>();
        private Rectangle                 m_PanelBounds     = Rectangle.Empty;
        private Color                     m_DefaultBorderColor = Color.FromArgb(204, 204, 204);
        private ItemsSizeModes            m_ItemsSizeMode   = ItemsSizeModes.Fixed;
        private StringAlignment           m_ItemImageAlign  = StringAlignment.Near;
        private ContentAlignment          m_ItemTextAlign   = ContentAlignment.MiddleCenter;
        private TabButton                 m_CurrentTabButton;
        private TabsAlignmentModes        m_TabsAlignMode   = TabsAlignmentModes.Left;
        internal Dranefen.General.OnIdleCommand               m_LostSelectedOnIdle;
        private bool                      m_SelectTabOnDragEnter = true;
        private Font                      m_ItemFont;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TabbedPanelsHost"/> class.
        /// </summary>
        public TabbedPanelsHost()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Changes to the current tab button are debounced: the panel is only switched after
            // 200 ms without another Touch.
            m_LostSelectedOnIdle = new Dranefen.General.OnIdleCommand(200);
            m_LostSelectedOnIdle.Idle += new EventHandler(OnIdleCommand);
        }

        internal TabButton GetCurrentTabButton() { return m_CurrentTabButton; }

        /// <summary>
        /// A non-null button restarts the idle timer; null cancels any pending switch.
        /// </summary>
        internal void SetCurrentTabButton(TabButton m) 
        { 
            m_CurrentTabButton = m;
            if (m != null)
                m_LostSelectedOnIdle.Touch();
            else m_LostSelectedOnIdle.Stop();
        }

        #region Public properties

        /// <summary>
        ///    Indicates whether the panel be selected if dragged on its tab.
        /// </summary>
        [DefaultValue(true)]
        public bool SelectTabOnDragEnter { get { return m_SelectTabOnDragEnter; } set { m_SelectTabOnDragEnter = value; } }

        /// <summary>
        ///     Indicates whether the host should display is tabs on its left or on its right
        /// </summary>
        [DefaultValue(typeof(TabsAlignmentModes), "Left")]
        public TabsAlignmentModes TabsAlignment { get { return m_TabsAlignMode; } set { if (value != m_TabsAlignMode){m_TabsAlignMode = value; RepositionControls();} } }

        /// <summary>
        ///     Indicates the color of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "255, 204, 204, 204")]
        public Color BorderColor { get { return m_BorderColor; } set { if (value == Color.Empty) m_BorderColor = m_DefaultBorderColor; else m_BorderColor = value; Invalidate(); } }

        /// <summary>
        ///     Gets or sets the color used for the tabs background.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        public override System.Drawing.Color BackColor { get { return m_BackColor; } set { m_BackColor = value; Invalidate(); } }

        /// <summary>
        ///     Gets or sets the size of the tabs.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Size), "100, 30")]
        public System.Drawing.Size ItemSize { get { return m_ItemSize; } set { m_ItemSize = value; RepositionControls(); } }

        /// <summary>
        ///     Gets or sets the <see cref="HostedPanel"/> which is currently visible.
        /// </summary>
        public override HostedPanel SelectedPanel
        {
            get
            {
                return base.SelectedPanel;
            }
            set
            {
                // Null is ignored, so one panel always stays selected once set. The new panel gets
                // the selected skin and every other tab is reset to normal.
                if (value != null)
                {
                    base.SelectedPanel = value;
                    // This throws if the panel was never added as a child, since only
                    // OnControlAdded creates the map entry.
                    m_HostedPanels[SelectedPanel].ApplySelectedSkin();
                    foreach (KeyValuePair<HostedPanel, TabButton> m in m_HostedPanels)
                    {
                        if (m.Key != SelectedPanel) m.Value.ApplyNormalSkin();
                    }
                }
            }
        }

        /// <summary>
        ///     Indicates whether the tabs should be resized according to the size of their content.
        /// </summary>
        [DefaultValue(typeof(ItemsSizeModes), "Fixed")]
        public ItemsSizeModes ItemsSizeMode { get { return m_ItemsSizeMode; } set { m_ItemsSizeMode = value; RepositionControls(); } }

        /// <summary>
        ///     Gets or sets the alignment of text in the tabs of this control.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.ContentAlignment), "MiddleCenter")]
        public System.Drawing.ContentAlignment ItemTextAlign 
        { 
            get { return m_ItemTextAlign; } 
            set { if (value != m_ItemTextAlign) 
                    { m_ItemTextAlign = value; 
                        // While initializing, only the stored value changes; EndInit calls
                        // RepositionControls, which applies the alignment to every tab.
                        if (m_Initializing) return;
                        foreach (KeyValuePair<HostedPanel, TabButton> m in m_HostedPanels) 
                            m.Value.TextAlign = m_ItemTextAlign; 
                    } } 
        }
        
        /// <summary>
        ///     Indicates how the image of the tabs will be aligned
        /// </summary>
        [DefaultValue(typeof(StringAlignment), "Near")]
        public StringAlignment ItemImageAlignment 
        { 
            get { return m_ItemImageAlign; } 
            set { if (value != m_ItemImageAlign) 
                    { m_ItemImageAlign = value; 
                        // Same deferral as ItemTextAlign: RepositionControls copies the stored
                        // value onto each tab later.
                        if (m_Initializing) return; 
                        foreach (KeyValuePair<HostedPanel, TabButton> m in m_HostedPanels) 
                            m.Value.ImageAlignment = m_ItemImageAlign; 
                    } } 
        }

        /// <summary>
        /// Lists panels that are enabled and have a visible tab, in Controls order; Ctrl+Tab
        /// cycling walks this list.
        /// </summary>
        [Browsable(false)]
        public List<HostedPanel> m_ActiveHostedPanels
        {
            get
            {
                List<HostedPanel> result = new List<HostedPanel>();
                foreach (Control control in this.Controls)
                    if (control is HostedPanel && control.Enabled)
                    {
                        HostedPanel panel = (HostedPanel)control;
                        if (panel.TabVisible) result.Add(panel);
                    }
                return result;
            }
        }

        /// <summary>
        ///     The font of the tabs
        /// </summary>
        [DefaultValue(null)]
        public Font ItemFont { get { return m_ItemFont; } set { if (m_ItemFont != value) { m_ItemFont = value; SetAllFonts(); RepositionControls(); } } }

        #endregion Public properties

        private void OnIdleCommand(object sender, EventArgs e)
        {
            // The button is read again when the timer fires, so the latest button set wins. The
            // selection is marshalled through InvokeManager because the idle event may not arrive
            // on the UI thread.
            if (GetCurrentTabButton() != null)
            {
                Dranefen.General.InvokeManager.Generic.InvokeMethod(this,
                    new Dranefen.General.InvokeHandler(delegate {
                        this.SelectedPanel = GetCurrentTabButton().RelatedPanel;
                    }));
            }
        }

        #region Overridden control methods

        /// <summary>
        ///     Overridden. Raises the <see cref="Control.ControlRemoved"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ControlEventArgs"/> that contains the event data.</param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // Only hosted panels are handled here, and for any other removed control the base
            // handler is not called. The panel's tab button is removed first, then the map entry,
            // so the nested removal of the TabButton skips this branch.
            if (e.Control is HostedPanel)
            {
                HostedPanel o = (e.Control as HostedPanel);
                
                Controls.Remove(m_HostedPanels[o]);
                m_HostedPanels.Remove(o);

                base.OnControlRemoved(e);

                RepositionControls();
            }
        }

        /// <summary>
        ///     Overridden. Raises the <see cref="Control.Resize"/> event
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data</param>
        protected override void OnResize(EventArgs e)
        {
            RepositionControls();
        }

        /// <summary>
        ///     Overridden. Raises the Paint event.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            // The body rectangle starts one pixel above the tab strip's bottom edge so its top
            // border joins the tabs. For example, with ItemSize height 30 and a top margin of 0,
            // it starts at y = 29.
            r.Y        += ItemSize.Height - 1 + Margin.Top;

            r.Height    -= ItemSize.Height + Margin.Vertical;
            r.X         += Margin.Left;
            r.Width     -= 1 + Margin.Horizontal;
            // The whole control is first filled with the parent's colour so the area beside the
            // tabs looks transparent.
            if (Parent != null) e.Graphics.FillRectangle(new SolidBrush(Parent.BackColor), ClientRectangle);
            e.Graphics.FillRectangle(new SolidBrush(BackColor), r);
            e.Graphics.DrawRectangle(new Pen(BorderColor), r);

            base.OnPaint(e);
        }

        /// <summary>
        ///     Overridden. Raises the <see cref="Control.PaddingChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            RepositionControls();
        }

        /// <summary>
        ///     Overridden. Raises the <see cref="Control.MarginChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnMarginChanged(EventArgs e)
        {
            base.OnMarginChanged(e);
            RepositionControls();
        }

        /// <summary>
        /// A hosted panel that tries to resize itself is forced back to the computed panel bounds.
        /// </summary>
        protected override void Control_SizeChanged(object sender, EventArgs e)
        {
            Control control = sender as Control;
            control.Size = m_PanelBounds.Size;
        }

        /// <summary>
        /// Likewise, any move is undone, which pins every panel to m_PanelBounds.Location.
        /// </summary>
        protected override void Control_Move(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            control.Location = m_PanelBounds.Location;
        }

        /// <summary>
        ///     Overridden. Raises the <see cref="Control.ControlAdded"/> event
        /// </summary>
        /// <param name="e">A <see cref="ControlEventArgs"/> that contains the event data</param>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Only panels and the TabButtons this host creates for them may be added; anything
            // else throws.
            if (!(e.Control is HostedPanel) && !(e.Control is TabButton)) throw new Exception("This control only hosts HostablePanel objects.");

            base.OnControlAdded(e);

            if (e.Control is HostedPanel)
            {                
                HostedPanel f = (e.Control as HostedPanel);
                TabButton n = new TabButton(f);
                n.BackColor = Color.Transparent;
                if (ItemFont != null) n.Font = ItemFont;
                if (f.TabFontColor != Color.Empty) n.ForeColor = f.TabFontColor;
                // A count of 1 means this is the first panel added, since its button is not yet in
                // Controls, so it starts with the selected skin.
                if (this.Controls.Count == 1)
                    n.ApplySelectedSkin();
                n.Click += new EventHandler(f_Click);
                // Ctrl+Tab moves to the next active panel and Ctrl+Shift+Tab to the previous one,
                // wrapping at both ends. If the selected panel is not active, the index falls back
                // to 0.
                n.KeyDown += delegate(object o, KeyEventArgs p)
                {
                    List<HostedPanel> activePanels = m_ActiveHostedPanels;
                    int selectedIndex = 0;
                    int index = 0;
                    foreach (HostedPanel panel in activePanels)
                    {
                        if (panel == SelectedPanel) selectedIndex = index;
                        index++;
                    }
                    if (activePanels.Count > 0)
                    {
                        if (p.Modifiers == Keys.Control && p.KeyCode == Keys.Tab)
                        {
                            if (selectedIndex < activePanels.Count - 1)
                                SelectedPanel = activePanels[selectedIndex + 1];
                            else SelectedPanel = activePanels[0];
                        }
                        else if (p.Modifiers == (Keys.Shift | Keys.Control) && p.KeyCode == Keys.Tab)
                        {
                            if (selectedIndex > 0)
                                SelectedPanel = activePanels[selectedIndex - 1];
                            else SelectedPanel = activePanels[activePanels.Count - 1];
                        }
                    }
                    activePanels = null;
                };
                // The tab button's enabled state follows its panel's.
                f.EnabledChanged += delegate(object sender, EventArgs args)
                {
                    HostedPanel panel = sender as HostedPanel;
                    TabButton button;
                    if (m_HostedPanels.TryGetValue(panel, out button)) button.Enabled = panel.Enabled;
                };

                // The map entry must exist before the button is added and the layout runs, because
                // RepositionControls looks panels up in this map.
                m_HostedPanels.Add(f, n);
                Controls.Add(n);
                RepositionControls();
            }
        }

        void f_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<HostedPanel, TabButton> m in m_HostedPanels)
            {
                if (m.Value == sender)
                {
                    SelectedPanel = m.Key;
                    // In the designer, the clicked panel is also made the selected component so
                    // its properties show in the property grid.
                    if (Site != null && DesignMode)
                    {
                        // If a control got selected in the designer set the tab through the selection service
                        ISelectionService selectionService = Site.GetService(typeof(ISelectionService)) as ISelectionService;
                        selectionService.SetSelectedComponents(new Component[] { SelectedPanel });
                    }
                    break;
                }
            }
        }

        /// <summary>
        ///     Repositions the tabs.
        /// </summary>
        public void RepositionControls()
        {
            if (m_Initializing) return;
            // Panel area: inside the one-pixel border, below the tab strip, inset by padding and
            // margin. For example, a 300×200 host with ItemSize 100×30 and no padding or margin
            // gives (1, 31, 298, 168).
            m_PanelBounds = new Rectangle(1 + Padding.Left + Margin.Left,
                                          ItemSize.Height + 1 + Padding.Top + Margin.Top,
                                          Width - 2 - Padding.Horizontal - Margin.Horizontal,
                                          Height - ItemSize.Height - 2 - Padding.Vertical - Margin.Vertical);
            int visibleCount = 0;
            float textWidthSum = 0;
            Graphics graphics = this.CreateGraphics();
            int j = 0;
            int usedWidth = 0;
            Font font = ItemFont == null ? this.Font : ItemFont;

            // The first pass totals the visible tabs' text and image widths; FitByText uses that
            // total to split the width proportionally.
            foreach (Control w in this.Controls)
                if (w is HostedPanel)
                {
                    HostedPanel c = w as HostedPanel;
                    // In the designer, every tab is laid out even when TabVisible is false, so it
                    // can still be clicked.
                    if (c.TabVisible || DesignMode)
                    {
                        visibleCount++;
                        textWidthSum += graphics.MeasureString(c.Text, font).Width;
                        if (c.Image != null) textWidthSum += c.Image.Width;
                    }
                }
            int left = Margin.Left;
            foreach (Control q in this.Controls)
            {
                if (q is HostedPanel)
                {
                    HostedPanel f = (q as HostedPanel);
                    // Stops at the first panel with no map entry. This can happen while
                    // OnControlAdded is running, because the base handler runs before the entry is
                    // added.
                    if (!m_HostedPanels.ContainsKey(f)) break;
                    TabButton s = m_HostedPanels[f];
                    Graphics buttonGraphics = s.CreateGraphics();
                    if (f.TabVisible || DesignMode)
                    {
                        s.Visible = true;
                        q.Size = m_PanelBounds.Size;
                        q.Location = m_PanelBounds.Location;
                        switch (ItemsSizeMode)
                        {
                            case ItemsSizeModes.Individual:
                                s.Size = new Size(f.TabWidth, ItemSize.Height);
                                break;
                            case ItemsSizeModes.FitFixed:
                                // The last visible tab takes whatever width remains, so rounding
                                // leftovers are absorbed. For example, width 301 with 3 tabs gives
                                // 100, 100 and 101.
                                if (j == visibleCount - 1)
                                    s.Size = new Size((this.Width - usedWidth - Margin.Horizontal), ItemSize.Height);
                                else s.Size = new Size((this.Width - Margin.Horizontal) / visibleCount, ItemSize.Height);
                                break;
                            case ItemsSizeModes.FitByText:
                                if (j == visibleCount - 1)
                                    s.Size = new Size((this.Width - usedWidth - Margin.Horizontal), ItemSize.Height);
                                else
                                {
                                    int imageWidth = 0;
                                    if (f.Image != null) imageWidth = f.Image.Width;
                                    // Each tab gets its share of the width by content ratio. For
                                    // example, content widths of 50 and 150 across 400 pixels give
                                    // the first tab 100 pixels; the last tab again takes the
                                    // remainder.
                                    s.Size = new Size((int)((TextRenderer.MeasureText(buttonGraphics, f.Text, s.Font, s.Size, s.TextFormatFlags).Width + imageWidth) / textWidthSum * (this.Width - Margin.Horizontal)), ItemSize.Height);
                                }
                                break;
                            case ItemsSizeModes.ByText:
                                Size op = TextRenderer.MeasureText(buttonGraphics, f.Text, s.Font, s.Size, s.TextFormatFlags);
                                int _sz = op.Width;
                                if (f.Image != null) _sz += f.Image.Width;
                                s.Size = ItemSize;
                                // Height comes from ItemSize, while the client width is set to the
                                // measured text plus any image.
                                s.SetClientSize(new Size(_sz, s.ClientSize.Height));
                                break;
                            default:
                                s.Size = ItemSize;
                                break;
                        }
                        usedWidth += s.Width;
                        j++;

                        switch (m_TabsAlignMode)
                        {
                            case TabsAlignmentModes.Left:
                                s.Location = new Point(left, Margin.Top);
                                break;
                            case TabsAlignmentModes.Right:
                                // Right alignment mirrors the running offset from the right edge,
                                // so the first panel's tab is rightmost.
                                s.Location = new Point(Width - s.Width - left, Margin.Top);
                                break;
                        }
                        s.TextAlign = m_ItemTextAlign;
                        s.ImageAlignment = m_ItemImageAlign;
                        left += s.Width;
                        s.Text = f.Text;
                        s.Image = f.Image;
                    }
                    else
                    {
                        s.Visible = false;
                    }
                    buttonGraphics.Dispose();
                }
            }
            graphics.Dispose();
            graphics = null;

            Invalidate();
        }

        private void SetAllFonts()
        {
            foreach (TabButton f in m_HostedPanels.Values)
            {
                f.Font = m_ItemFont;
            }
        }
        #endregion Overridden control methods

        internal void ApplyForeColor(HostedPanel m)
        {
            TabButton l = m_HostedPanels[m];
            if (m.TabFontColor != Color.Empty)
                l.ForeColor = m.TabFontColor;
        }

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public void BeginInit()
        {
            // Paired with EndInit; between the two calls, layout and alignment propagation are
            // skipped.
            m_Initializing = true;
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        public void EndInit()
        {
            m_Initializing = false;
            RepositionControls();
        }

        /// <summary>
        ///     Values which indicates how the tabs' width will be determined.
        /// </summary>
        public enum ItemsSizeModes
        {
            /// <summary>
            ///     The tabs have the same width.
            /// </summary>
            Fixed       = 0,
            /// <summary>
            ///     The tab determines its width individually.
            /// </summary>
            Individual  = 1,
            /// <summary>
            ///     The tabs share the host's width equally.
            /// </summary>
            FitFixed    = 2,
            /// <summary>
            ///     Items' width determined by the length of their Text - always fits the tabs in the control's client area
            /// </summary>
            FitByText   = 3,
            /// <summary>
            ///     Items' width determined by the length of their Text
            /// </summary>
            ByText  = 4
        }

        /// <summary>
        ///     Values which indicate how a <see cref="TabbedPanelsHost"/> will align its tabs horizontally
        /// </summary>
        public enum TabsAlignmentModes 
        { 
            /// <summary>
            ///     Tabs will start from left to right
            /// </summary>
            Left,
            /// <summary>
            ///     Tabs will start from right to left
            /// </summary>
            Right 
        }

    }
}
