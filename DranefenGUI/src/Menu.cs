/*
 * Lays out a skinned menu bar whose child controls are its items, placing them side by side or
 * stacked by dock or chosen layout style, and reads its defaults from a skin's XML type data. Each
 * added child is appended to an array that keeps add order. Adding, removing or resizing a child,
 * resizing the menu and changing padding all run ArrangeControls, which does nothing between
 * BeginInit and EndInit. Values read from the skin go into internal* fields, and the public
 * properties fall back to them when no explicit value is set. A shared timer closes every item
 * when it fires, and the arrow and check-box images cut from the skin bitmap are disposed with the
 * menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using Dranefen.GUI.Design;
using Dranefen.GUI.Editors;
using Dranefen.General;

namespace Dranefen.GUI
{
    [ToolboxItem(true)]
    [Designer(typeof(MenuDesigner))]
    public sealed class Menu : Panel, ISupportInitialize
    {
        /// <summary>
        /// Zero means unset, so CloseInterval returns the skin's internalCloseInterval; assigning 0
        /// cannot override the skin value.
        /// </summary>
        private int closeInterval;
        private int internalCloseInterval = 500;
        private int internalSpacingVertical;
        private int internalSpacingBetween = 2;
        private int internalSpacingLeft;
        private int internalSpacingRight = 2;
        private int internalItemWidth = 100;
        private int internalGroupSpacing = 2;
        private int internalFirstLevelBetweenSpacing = 5;
        /// <summary>
        /// -1 means unset; any negative value makes FirstLevelBetweenSpacing return the skin value
        /// instead.
        /// </summary>
        private int firstLevelBetweenSpacing = -1;
        /// <summary>
        /// Any negative value makes GroupSpacing fall back to the skin's value read from
        /// ItemMargin.
        /// </summary>
        private int groupSpacing = -1;
        /// <summary>
        /// Children in the order they were added, kept in step with Controls by OnControlAdded and
        /// OnControlRemoved; ArrangeControls walks this array, not Controls.
        /// </summary>
        private Control[] addedControls = new Control[0];
        /// <summary>
        /// While this stays Default, OpenOnHover reports the skin's internalOpenOnHover.
        /// </summary>
        private ExpandedBoolean openOnHover = ExpandedBoolean.Default;
        private ExpandedBoolean internalOpenOnHover;
        private string menuItemDefaultSkinPath = UI.Directories.Design + UI.Directories.MenuItem + "\\Default" + UI.Extensions.Skin;
        private string firstLevelDefaultSkinPath = UI.Directories.Design + UI.Directories.FirstLevelMenuItem + "\\Default" + UI.Extensions.Skin;
        private string panelDefaultSkinPath = UI.Directories.Design + UI.Directories.Directories + UI.Directories.Panel + "\\Default" + UI.Extensions.Skin;
        private string defaultSkinPath = UI.Directories.Design + UI.Directories.Menu + "\\Default" + UI.Extensions.Skin;
        /// <summary>
        /// The skin's style only counts when itemsLayoutStyle is Inherit and the menu is not docked
        /// to an edge.
        /// </summary>
        private LayoutStyles internalItemsLayoutStyle = LayoutStyles.Top, itemsLayoutStyle = LayoutStyles.Inherit;
        /// <summary>
        /// Set between BeginInit and EndInit so that adding many items reflows once, at EndInit.
        /// </summary>
        private bool loading;
        /// <summary>
        /// The tick handler closes every item and stops the timer, so each Start closes the menu at
        /// most once.
        /// </summary>
        public System.Windows.Forms.Timer CloseTimer = new System.Windows.Forms.Timer();
        private bool allowFirstLevelPushState = false;
        /// <summary>
        /// Filled from the skin's FirstLevelItemsLayout node and used as the Normal image only when
        /// items are stacked vertically; defaultNormalSkin holds the image to put back for
        /// horizontal layouts.
        /// </summary>
        private ImagesStructure MenuItemSkin = new ImagesStructure();
        private ImagesStructure defaultNormalSkin;

        internal ArrowsStructure Arrow = new ArrowsStructure();
        internal CheckBoxStructure CheckBox = new CheckBoxStructure();
        public enum LayoutStyles
        {
            Inherit = 0, Top, Bottom, Left, Right
        }

        /// <summary>
        /// Any of the four bitmaps may be null if the skin has no node for it, which is why Dispose
        /// checks each one.
        /// </summary>
        public sealed class ArrowsStructure : IDisposable
        {
            public void Dispose()
            {
                if (Up != null) Up.Dispose();
                if (Down != null) Down.Dispose();
                if (Left != null) Left.Dispose();
                if (Right != null) Right.Dispose();
            }

            public Bitmap Up;
            public Bitmap Down;
            public Bitmap Left;
            public Bitmap Right;
        }

        /// <summary>
        /// Either bitmap may be null when the skin lacks its node; Dispose skips nulls.
        /// </summary>
        public sealed class CheckBoxStructure : IDisposable
        {
            public void Dispose()
            {
                if (Checked != null) Checked.Dispose();
                if (Unchecked != null) Unchecked.Dispose();
            }

            public Bitmap Checked;
            public Bitmap Unchecked;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        public Menu()
            : base()
        {
            this.PaddingChanged += new EventHandler(Menu_PaddingChanged);

            // The interval is copied now, before the skin has been read; reading the skin's
            // CloseInterval copies it again.
            CloseTimer.Interval = CloseInterval;
            // One tick closes all items and stops, so a close only happens if the timer is not
            // restarted within the interval.
            CloseTimer.Tick += delegate(object sender, EventArgs e)
            {
                CloseMenuItems();
                CloseTimer.Stop();
            };
        }

        protected override string DefaultSkinPath
        {
            get
            {
                // The path comes from the owning form's menu skin only when SkinType is Inherit,
                // the form is a SkinnedForm and that path is non-empty; otherwise the Default skin
                // under the menu directory is used.
                if (this.SkinType == SkinType.Inherit && this.FindForm() is SkinnedForm)
                {
                    SkinnedForm form = (SkinnedForm)this.FindForm();
                    if (!string.IsNullOrEmpty(form.SkinDesign.Menu.Path))
                    {
                        return form.SkinDesign.Menu.Path;
                    }
                }

                return defaultSkinPath;
            }
        }        
        [DefaultValue(false)]
        public bool AllowFirstLevelPushState
        {
            get { return allowFirstLevelPushState; }
            set
            {
                allowFirstLevelPushState = value;
                this.Invalidate();
            }
        }
        [DefaultValue(typeof(ExpandedBoolean), "True")]
        public ExpandedBoolean OpenOnHover
        {
            // Example: openOnHover Default with a skin reading false gives False; setting True
            // here overrides the skin.
            get { return (openOnHover == ExpandedBoolean.Default) ? internalOpenOnHover : openOnHover; }
            set { openOnHover = value; }
        }
        /// <summary>
        /// Returns Controls itself, so items added through the editor pass through OnControlAdded
        /// like any other child.
        /// </summary>
        [Editor(typeof(MenuItemCollectionEditor), typeof(UITypeEditor))]
        public ControlCollection Items
        {
            get { return this.Controls; }
        }
        [DefaultValue(typeof(LayoutStyles), "Top")]
        public LayoutStyles ItemsLayoutStyle
        {
            get
            {
                // Docking decides the layout first: Dock Left gives Left whatever itemsLayoutStyle
                // holds; Fill and None fall through to the stored or skin style.
                switch (this.Dock)
                {
                    case DockStyle.Top: return LayoutStyles.Top;
                    case DockStyle.Bottom: return LayoutStyles.Bottom;
                    case DockStyle.Left: return LayoutStyles.Left;
                    case DockStyle.Right: return LayoutStyles.Right;
                }

                return (itemsLayoutStyle == LayoutStyles.Inherit) ? internalItemsLayoutStyle : itemsLayoutStyle;
            }
            set
            {
                // HandleSkinStuff runs before ArrangeControls so the Normal image already matches
                // the new orientation when items move.
                if (itemsLayoutStyle != value)
                {
                    itemsLayoutStyle = value;
                    HandleSkinStuff();
                    ArrangeControls();
                }
            }
        }
        [DefaultValue(500)]
        public int CloseInterval
        {
            get
            {
                // Example: the skin sets 300 and nothing is assigned, so 300; assigning 800
                // returns 800 from then on.
                return (closeInterval == 0) ? internalCloseInterval : closeInterval;
            }
            set
            {
                closeInterval = value;
                // Reads back through the getter, so assigning 0 puts the skin's interval on the
                // timer.
                CloseTimer.Interval = CloseInterval;
            }
        }

        [Browsable(false)]
        public string MenuItemDefaultSkinPath
        {
            get
            {
                return menuItemDefaultSkinPath;
            }
        }
        [Browsable(false)]
        public string FirstLevelDefaultSkinPath
        {
            get
            {
                return firstLevelDefaultSkinPath;
            }
        }
        [Browsable(false)]
        public string PanelDefaultSkinPath
        {
            get
            {
                return panelDefaultSkinPath;
            }
        }
        /// <summary>
        /// These read-only values come straight from the skin's ItemMargin node and have no
        /// explicit override.
        /// </summary>
        [Browsable(false)]
        public int DefaultSpacingVertical
        {
            get
            {
                return internalSpacingVertical;
            }
        }
        [Browsable(false)]
        public int DefaultSpacingBetween
        {
            get
            {
                return internalSpacingBetween;
            }
        }
        [Browsable(false)]
        public int DefaultSpacingLeft
        {
            get
            {
                return internalSpacingLeft;
            }
        }
        [Browsable(false)]
        public int DefaultSpacingRight
        {
            get
            {
                return internalSpacingRight;
            }
        }
        [DefaultValue(2)]
        public int GroupSpacing
        {
            get
            {
                // Unlike FirstLevelBetweenSpacing, assigning this does not rearrange the items.
                return (groupSpacing < 0) ? internalGroupSpacing : groupSpacing;
            }
            set
            {
                groupSpacing = value;
            }
        }
        [DefaultValue(5)]
        public int FirstLevelBetweenSpacing
        {
            get
            {
                // Example: nothing assigned and the skin's BetweenSpacing is 8, so 8; assigning 0
                // gives 0, since only negatives fall back.
                return (firstLevelBetweenSpacing < 0) ? internalFirstLevelBetweenSpacing : firstLevelBetweenSpacing; // First level menu items
            }
            set
            {
                firstLevelBetweenSpacing = value;
                // The gap is applied between items at once by rearranging them.
                ArrangeControls();
            }
        }

        /// <summary>
        /// Set from the skin's ItemWidth node; no setter overrides it.
        /// </summary>
        [Browsable(false)]
        public int DefaultItemWidth
        {
            get
            {
                return internalItemWidth;
            }
        }

        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                // Docking to an edge can change ItemsLayoutStyle, so the Normal image is swapped
                // again; Invalidate(true) repaints the children as well.
                base.Dock = value;
                HandleSkinStuff();
                this.Invalidate(true);
            }
        }

        private void HandleSkinStuff()
        {
            // Vertical layouts use the first-level image read from FirstLevelItemsLayout; top,
            // bottom and inherit put back the Normal image saved while reading the skin.
            switch (ItemsLayoutStyle)
            {
                case LayoutStyles.Left:
                case LayoutStyles.Right:
                    {
                        this.CurrentStructure.Normal = MenuItemSkin;
                        break;
                    }
                default:
                    {
                        this.CurrentStructure.Normal = defaultNormalSkin;
                        break;
                    }
            }
        }

        void Menu_PaddingChanged(object sender, EventArgs e)
        {
            ArrangeControls();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // A child changing size shifts every later item, so each child's Resize triggers a
            // reflow.
            e.Control.Resize += new EventHandler(Control_Resize);

            // The control is kept so that ArrangeControls can lay items out in the order they
            // were added, whatever becomes of their window handles.
            Array.Resize(ref addedControls, this.addedControls.Length + 1);
            // The new control goes in the last slot, so it is laid out after all earlier items.
            this.addedControls[this.addedControls.Length - 1] = e.Control;

            // Arranged before base.OnControlAdded, so ControlAdded subscribers see the item
            // already placed.
            ArrangeControls();

            base.OnControlAdded(e);
        }

        protected override void OnResize(EventArgs e)
        {
            ArrangeControls();

            base.OnResize(e);
        }

        void Control_Resize(object sender, EventArgs e)
        {
            ArrangeControls();
        }

        internal void ArrangeControls()
        {
            // Skipped while loading; EndInit arranges once afterwards.
            if (this.Controls == null || loading) return;

            Rectangle clientRect = this.ClientRectangle;
            switch (ItemsLayoutStyle)
            {
                case LayoutStyles.Top:
                case LayoutStyles.Bottom:
                    {
                        // Items run left to right at full client height; Bottom lays out exactly
                        // like Top. Example: widths 80 and 60 with spacing 5 put them at x = 0 and
                        // x = 85, and the next would start at 150.
                        int position = 0;
                        for (int i = 0; i < addedControls.Length; i++)
                        {
                            Control control = this.addedControls[i];
                            if (control != null)
                            {
                                // Setting Height may raise the child's Resize and re-enter
                                // ArrangeControls; the second pass finds the same height and
                                // places items identically.
                                control.Height = this.ClientRectangle.Height;
                                control.Location = new System.Drawing.Point(position, 0);

                                position += control.Width + FirstLevelBetweenSpacing;
                            }
                        }

                        break;
                    }
                case LayoutStyles.Left:
                case LayoutStyles.Right:
                    {
                        // Items stack top to bottom at full client width; Right lays out exactly
                        // like Left. Example: heights 30 and 40 with spacing 5 put them at y = 0
                        // and y = 35.
                        int position = 0;
                        for (int i = 0; i < addedControls.Length; i++)
                        {
                            Control control = this.addedControls[i];
                            if (control != null)
                            {
                                control.Width = this.ClientRectangle.Width;
                                control.Location = new System.Drawing.Point(0, position);

                                position += control.Height + FirstLevelBetweenSpacing;
                            }
                        }

                        break;
                    }
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            // The base handler runs before the list of added controls is updated, so the removed
            // control has already left Controls when the list shrinks.
            base.OnControlRemoved(e);

            // The index is found by reference in the add-order array.
            int index = Array.IndexOf(this.addedControls, e.Control);
            // Shifts the later controls down one slot to close the gap, keeping the added order
            // for the rest.
            for (int i = index; i < this.addedControls.Length - 1; i++)
            {
                this.addedControls[i] = this.addedControls[i + 1];
            }

            Array.Resize(ref this.addedControls, this.addedControls.Length - 1);

            // Later items move back to close the space the removed item left.
            ArrangeControls();
        }

        public void MakeSameSize()
        {
            // Makes every item as wide as the widest (horizontal) or as tall as the tallest
            // (vertical). Example: widths 80, 120 and 60 all become 120.
            int biggest = 0;
            switch (ItemsLayoutStyle)
            {
                case LayoutStyles.Top:
                case LayoutStyles.Bottom:
                    {
                        foreach (Control control in this.Controls)
                        {
                            if (control.Width > biggest)
                            {
                                biggest = control.Width;
                            }
                        }

                        foreach (Control control in this.Controls)
                        {
                            // Each width change that alters a size raises that child's Resize, so
                            // the items reflow as they grow.
                            control.Width = biggest;
                        }
                        break;
                    }
                case LayoutStyles.Left:
                case LayoutStyles.Right:
                    {
                        foreach (Control control in this.Controls)
                        {
                            if (control.Height > biggest)
                            {
                                biggest = control.Height;
                            }
                        }

                        foreach (Control control in this.Controls)
                        {
                            control.Height = biggest;
                        }
                        break;
                    }
            }
        }
        public void FillMenuItems()
        {
            if (this.Controls.Count > 0)
            {
                switch (ItemsLayoutStyle)
                {
                    case LayoutStyles.Top:
                    case LayoutStyles.Bottom:
                        {
                            // The spacing is added once before dividing so that n widths plus n-1
                            // gaps fill the width. Example: width 400, spacing 5 and 3 items give
                            // 405 / 3 = 135, so each is 130 wide and 3 × 130 + 2 × 5 = 400; the
                            // cast truncates any remainder.
                            int valuePerControl = (int)((float)(this.ClientRectangle.Width + FirstLevelBetweenSpacing) / (float)this.Controls.Count);
                            foreach (Control control in this.Controls)
                            {
                                control.Width = valuePerControl - FirstLevelBetweenSpacing;
                            }
                            break;
                        }
                    case LayoutStyles.Left:
                    case LayoutStyles.Right:
                        {
                            // Same split for height in integer arithmetic, truncating. Example:
                            // height 100, spacing 5 and 2 items give 52, so each is 47 tall and 47
                            // + 5 + 47 = 99.
                            int valuePerControl = (this.ClientRectangle.Height + FirstLevelBetweenSpacing) / this.Controls.Count;
                            foreach (Control control in this.Controls)
                            {
                                control.Height = valuePerControl - FirstLevelBetweenSpacing;
                            }
                            break;
                        }
                }
            }
        }

        public void CloseMenuItems()
        {
            // Every child must be a MenuItem: the foreach cast throws InvalidCastException on any
            // other control.
            foreach (MenuItem menuItem in this.Controls)
            {
                menuItem.CloseMenu();
            }
        }

        /// <summary>
        /// Closes every item except openMenuItem, matched by reference, so moving between items
        /// leaves only the current one open.
        /// </summary>
        public void CloseMenuItems(MenuItem openMenuItem)
        {
            foreach (MenuItem menuItem in this.Controls)
            {
                if (menuItem == openMenuItem) continue;

                menuItem.CloseMenu();
            }
        }

        #region Skinning Part

        /// <summary>
        /// Reads the type data of the skin.
        /// </summary>
        /// <param name="typeData">The type data.</param>
        protected override void ReadTypeData(XmlNode typeData)
        {
            // Child nodes are matched by name, so their order in the skin does not matter; unknown
            // names are ignored, and int.Parse throws FormatException on non-numeric text.
            for (XmlNode current = typeData.FirstChild; current != null; current = current.NextSibling)
            {
                switch (current.Name)
                {
                    case "Arrows":
                        {
                            ReadArrowsData(current);
                            break;
                        }
                    case "CheckBoxes":
                        {
                            ReadCheckBoxData(current);
                            break;
                        }
                    case "CloseInterval":
                        {
                            internalCloseInterval = int.Parse(current.InnerText);
                            // The timer is refreshed because CloseInterval may now resolve to the
                            // new skin value; an explicit CloseInterval still wins.
                            CloseTimer.Interval = CloseInterval;
                            break;
                        }
                    case "OpenOnHover":
                        {
                            // Any text other than "false" turns hovering on, including empty or
                            // misspelled text.
                            this.internalOpenOnHover = (current.InnerText == "false") ? ExpandedBoolean.False : ExpandedBoolean.True;
                            break;
                        }
                    case "BetweenSpacing":
                        {
                            // A top-level BetweenSpacing sets the first-level gap, while
                            // BetweenSpacing inside ItemMargin sets the group spacing.
                            internalFirstLevelBetweenSpacing = int.Parse(current.InnerText);
                            break;
                        }
                    case "ItemWidth":
                        {
                            internalItemWidth = int.Parse(current.InnerText);
                            break;
                        }
                    case "ItemsLayoutStyle":
                        {
                            switch (current.InnerText)
                            {
                                case "Top": { internalItemsLayoutStyle = LayoutStyles.Top; break; }
                                case "Bottom": { internalItemsLayoutStyle = LayoutStyles.Bottom; break; }
                                case "Left": { internalItemsLayoutStyle = LayoutStyles.Left; break; }
                                case "Right": { internalItemsLayoutStyle = LayoutStyles.Right; break; }
                                // Unrecognised text, including case variants such as "left", falls
                                // back to Top.
                                default: { internalItemsLayoutStyle = LayoutStyles.Top; break; }
                            }
                            break;
                        }
                    case "MenuItemDefaultSkin":
                        {
                            // These paths replace the default paths built in the field
                            // initialisers.
                            menuItemDefaultSkinPath = current.InnerText;
                            break;
                        }
                    case "FirstLevelItemDefaultSkin":
                        {
                            firstLevelDefaultSkinPath = current.InnerText;
                            break;
                        }
                    case "PanelDefaultSkin":
                        {
                            panelDefaultSkinPath = current.InnerText;
                            break;
                        }
                    case "ItemMargin":
                        {
                            ReadMarginData(current);
                            break;
                        }
                    case "FirstLevelItemsLayout":
                        {
                            // The item image is read into MenuItemSkin, then the current Normal
                            // image is saved so HandleSkinStuff can restore it for horizontal
                            // layouts.
                            ReadImageBitmapData(current, MenuItemSkin);

                            defaultNormalSkin = this.CurrentStructure.Normal;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Each child's text is parsed into a rectangle and that part of the skin bitmap is cropped
        /// out into its own bitmap, so the skin bitmap must already be loaded.
        /// </summary>
        private void ReadArrowsData(XmlNode current)
        {
            for (XmlNode mirCurrent = current.FirstChild; mirCurrent != null; mirCurrent = mirCurrent.NextSibling)
            {
                switch (mirCurrent.Name)
                {
                    case ("Up"):
                        {
                            this.Arrow.Up = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                    case ("Down"):
                        {
                            this.Arrow.Down = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                    case ("Left"):
                        {
                            this.Arrow.Left = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                    case ("Right"):
                        {
                            this.Arrow.Right = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Cuts the checked and unchecked images from the skin bitmap the same way as the arrows.
        /// </summary>
        private void ReadCheckBoxData(XmlNode current)
        {
            for (XmlNode mirCurrent = current.FirstChild; mirCurrent != null; mirCurrent = mirCurrent.NextSibling)
            {
                switch (mirCurrent.Name)
                {
                    case ("Checked"):
                        {
                            this.CheckBox.Checked = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                    case ("Unchecked"):
                        {
                            this.CheckBox.Unchecked = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(mirCurrent.InnerText), new Point(0, 0));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Example: &lt;Top&gt;3&lt;/Top&gt; gives DefaultSpacingVertical 3, and
        /// &lt;BetweenSpacing&gt;4&lt;/BetweenSpacing&gt; here gives GroupSpacing 4 while no
        /// explicit value is set.
        /// </summary>
        private void ReadMarginData(XmlNode current)
        {
            for (XmlNode mirCurrent = current.FirstChild; mirCurrent != null; mirCurrent = mirCurrent.NextSibling)
            {
                switch (mirCurrent.Name)
                {
                    case ("Top"): { internalSpacingVertical = int.Parse(mirCurrent.InnerText); break; }
                    case ("Between"): { internalSpacingBetween = int.Parse(mirCurrent.InnerText); break; }
                    case ("Left"): { internalSpacingLeft = int.Parse(mirCurrent.InnerText); break; }
                    case ("Right"): { internalSpacingRight = int.Parse(mirCurrent.InnerText); break; }
                    case ("BetweenSpacing"): { internalGroupSpacing = int.Parse(mirCurrent.InnerText); break; }
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the managed path frees the cropped bitmaps; a finalizer call leaves them
                // alone.
                Memory.DisposeObject(this.Arrow);
                Memory.DisposeObject(this.CheckBox);
            }

            base.Dispose(disposing);
        }

        #region ISupportInitialize Members

        public void BeginInit()
        {
            // Suspends ArrangeControls until EndInit.
            loading = true;
        }

        public void EndInit()
        {
            // Cleared before arranging, or the guard in ArrangeControls would skip this last
            // layout pass.
            loading = false;

            ArrangeControls();
        }

        #endregion

        public override void UpdateSkin()
        {
            base.UpdateSkin();
            // In the designer, each item's skin is refreshed along with the menu's so the change
            // shows at once.
            if (this.DesignMode)
            {
                foreach (MenuItem item in this.Controls)
                {
                    item.UpdateSkin();
                }
            }
        }
    }
}
