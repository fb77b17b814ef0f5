namespace Dranefen.GUI
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing.Design;
    using Dranefen.GUI.Editors;
    using Dranefen.GUI.Design;

    /// <summary>
    /// Represents a item inside of a <see cref="Dranefen.GUI.Menu"/> control.
    /// </summary>
    [Designer(typeof(MenuItemDesigner))]
    [ToolboxItem(false)]
    public sealed class MenuItem : Button
    {
        #region Fields

        #region Private Fields

        private		Menu								owner;
        private		MenuItem							parentMenuItem;
        private		ExpandedBoolean						openOnHover							=	ExpandedBoolean.Default;
        private		int									closeInterval						=	500;
        private		int									itemsWidth;
        private		bool								inheritSpacing						=	true;
        private		int									spacingVertical;
        private		int									spacingHorizontal;
        private		int									spacingLeft;
        private		int									spacingRight;
        private		Panel								panel								=	new Panel();
        private		string								shortcutKeyDisplayString			=	string.Empty;
        private		bool								menuOpen;
        private		bool								showCheckMargin;
        private		bool								menuItemChecked;
        private		bool								checkOnClick;
        private		EventHandler						checkedChanged;

        #endregion

		#region Public Fields

        public		IntPtr[]						ControlHandles					=	new IntPtr[0];

		#endregion

        #endregion

        #region	Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItem"/> class.
        /// </summary>
        public MenuItem()
        {

            // The panel uses a custom skin type. OnParentChanged later gives it the Menu's panel
            // skin and base colour.
            this.panel.SkinType						=	SkinType.Custom;
        }

        #endregion

        #region	Properties

        #region Protected Properties

        /// <summary>
        /// Gets the default skin path to use for this instance.
        /// </summary>
        /// <value>The default skin path.</value>
        protected override String DefaultSkinPath
        {

            get
            {

                // Nested items and first-level items take different default skins from the Menu.
                // Without an owning Menu the base skin path is used.
                if	(this.Menu !=	null)
                {

                    if	(this.ParentMenuItem !=		null)
                    {

                        return	this.Menu.MenuItemDefaultSkinPath;
                    }

                    return	this.Menu.FirstLevelDefaultSkinPath;
                }

                return	base.DefaultSkinPath;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the spacing a child menu item should have between its siblings.
        /// </summary>
        /// <value>The spacing between menu items.</value>
        [DefaultValue(typeof(Int32), "0")]
        public Int32 SpacingVertical
        {

            get
            {

                // With InheritSpacing on, spacing is read from the nearest parent item, then from
                // the Menu. The stored value is used only when spacing is not inherited or neither
                // one exists. The next three properties follow the same rule.
                if	(this.InheritSpacing)
                {

                    if	( this.ParentMenuItem !=	null )
                    {

                        return	this.ParentMenuItem.SpacingVertical;
                    }

                    if	( this.Menu !=	null )
                    {

                        return	this.Menu.DefaultSpacingVertical;
                    }
                }

                return	this.spacingVertical;
            }

            set	{	this.spacingVertical	=	value;	}
        }

        /// <summary>
        /// Gets or sets the spacing a child menu item should have between its siblings.
        /// </summary>
        /// <value>The spacing between menu items.</value>
        [DefaultValue(typeof(Int32), "0")]
        public Int32 SpacingBetween
        {

            get
            {

                if	(this.InheritSpacing)
                {

                    if	( this.ParentMenuItem !=	null )
                    {

                        return	this.ParentMenuItem.SpacingBetween;
                    }

                    if	( this.Menu !=	null )
                    {

                        return	this.Menu.DefaultSpacingBetween;
                    }
                }

                return	this.spacingHorizontal;
            }

            set	{	this.spacingHorizontal	=	value;	}
        }

        /// <summary>
        /// Gets or sets the space that shoud be kept to the left of items.
        /// </summary>
        /// <value>The spacing left.</value>
        [DefaultValue(typeof(Int32), "0")]
        public Int32 SpacingLeft
        {

            get
            {

                if	(this.InheritSpacing)
                {

                    if	( this.ParentMenuItem !=	null )
                    {

                        return	this.ParentMenuItem.SpacingLeft;
                    }

                    if	( this.Menu !=	null )
                    {

                        return	this.Menu.DefaultSpacingLeft;
                    }
                }

                return	this.spacingLeft;
            }

            set	{	this.spacingLeft	=	value;	}
        }

        /// <summary>
        /// Gets or sets the space that should kept to the right of each item.
        /// </summary>
        /// <value>The spacing right.</value>
        [DefaultValue(typeof(Int32), "0")]
        public Int32 SpacingRight
        {

            get
            {

                if	(this.InheritSpacing)
                {

                    if	( this.ParentMenuItem !=	null )
                    {

                        return	this.ParentMenuItem.SpacingRight;
                    }

                    if	( this.Menu !=	null )
                    {

                        return	this.Menu.DefaultSpacingRight;
                    }
                }


                return	this.spacingRight;
            }

            set	{	this.spacingRight	=	value;	}
        }

        /// <summary>
        /// Gets the collection of child <see cref="Control"/> controls that are contained within this control.
        /// </summary>
        /// <value>The controls contained within the control.</value>
        [Editor(typeof(MenuItemCollectionEditor), typeof(UITypeEditor))]
        public new System.Windows.Forms.Control.ControlCollection Items
        {

            get	{	return	this.Controls;	}
        }

        /// <summary>
        /// Gets or sets the back color to use for the control.
        /// </summary>
        /// <value>The base color.</value>
        public override Color BaseColor
        {

            get
            {

                if	( this.BaseColorType	==	SkinType.Inherit )
                {

                    if	(this.Menu !=	null)
                    {

                        return	this.Menu.BaseColor;
                    }

                    return	base.BaseColor;
                }

                return	base.BaseColor;
            }

            set	{	base.BaseColor	=	value;	}
        }

        /// <summary>
        /// Gets or sets the fore color to use for the control.
        /// </summary>
        /// <value>The fore color.</value>
        public override Color ForeColor
        {

            get
            {

                if	( this.BaseColorType	==	SkinType.Inherit )
                {

                    if	(this.Menu !=	null)
                    {

                        return	this.Menu.ForeColor;
                    }

                    return	base.ForeColor;
                }

                return	base.ForeColor;
            }

            set	{	base.ForeColor	=	value;	}
        }

        /// <summary>
        /// Gets the <see cref="Dranefen.GUI.Menu"/> the item is contained within.
        /// </summary>
        /// <value>The menu.</value>
        [Browsable(false)]
        public Menu Menu
        {

            get	{	return	this.owner;	}
        }

        /// <summary>
        /// Gets the parent <see cref="Dranefen.GUI.MenuItem"/> of this instance.
        /// </summary>
        /// <value>The parent menu item.</value>
        [Browsable(false)]
        public MenuItem ParentMenuItem
        {

            get	{	return	this.parentMenuItem;	}
        }

        /// <summary>
        /// Gets a value indicating whether the menu should open when the mouse
        /// hovers over the item.
        /// </summary>
        /// <value><c>true</c> if the menu should open when the mouse hovers over the item; otherwise, <c>false</c>.</value>
        [DefaultValue(typeof(ExpandedBoolean), "True")]
        [Browsable(false)]
        public ExpandedBoolean OpenOnHover
        {

            get
            {

                if	( this.Menu	!=	null )
                {

                    return	this.Menu.OpenOnHover;
                }

                return	this.openOnHover;
            }
        }

        /// <summary>
        /// Gets the length of time to remain open after the mouse leaves this item.
        /// </summary>
        /// <value>The number of milliseconds to remain open after the mouse leaves this item.</value>
        [Browsable(true)]
        public int CloseInterval
        {

            get
            {

                if	( this.Menu	!=	null )
                {

                    return	this.Menu.CloseInterval;
                }

                return	this.closeInterval;
            }
        }

        /// <summary>
        /// Gets or sets the width to set each menu item to.
        /// </summary>
        /// <value>The width of the items.</value>
        [DefaultValue(typeof(Int32), "100")]
        public int ItemsWidth
        {

            get
            {

                // Zero or a negative value means "use the Menu's default", except when there is no
                // Menu, in which case the stored value is returned as it is.
                if	( this.itemsWidth > 0	||	this.Menu	==	null )
                {

                    return	this.itemsWidth;
                }

                return	this.Menu.DefaultItemWidth;
            }

            set	{	this.itemsWidth	=	value;	}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="SpacingBetween"/>, <see cref="SpacingVertical"/>, <see cref="SpacingLeft"/>, and <see cref="SpacingRight"/>
        /// should be inherited from the menu.
        /// </summary>
        /// <value><c>true</c> if spacing is inherited from the menu; otherwise, <c>false</c>.</value>
        [DefaultValue(typeof(Boolean), "True")]
        public bool InheritSpacing
        {

            get	{	return	this.inheritSpacing;	}
            set	{	this.inheritSpacing	=	value;	}
        }

        /// <summary>
        /// Gets whether this instance is push-able on mouse down.
        /// </summary>
        /// <value><c>true</c> if this instance allows the push state when mouse goes down; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public override bool EnablePushState
        {
            get
            {
                // Push state is only possible for first-level items, and only when the Menu allows
                // it.
                if( this.Parent is Menu )
                {
                    return this.Menu.AllowFirstLevelPushState;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal and vertical alignment of the text (and image if present).
        /// </summary>
        /// <value>The text alignment.</value>
        public override ContentAlignment TextAlign
        {
            get
            {
                if( this.Menu != null )
                {
                    Menu.LayoutStyles style = this.Menu.ItemsLayoutStyle;
                    // The Right layout aligns text and image to the right so they sit away from
                    // the left-pointing submenu arrow. Every other layout aligns them to the left.
                    if( style == Menu.LayoutStyles.Right )
                        return ContentAlignment.MiddleRight;
                    else
                        return ContentAlignment.MiddleLeft;
                }
                else
                    return base.TextAlign;
            }
            set
            {
                base.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the image.
        /// </summary>
        /// <value>The image alignment.</value>
        public override StringAlignment ImageAlignment
        {
            get
            {
                if( this.Menu != null )
                {
                    Menu.LayoutStyles style = this.Menu.ItemsLayoutStyle;
                    if( style == Menu.LayoutStyles.Right )
                        return StringAlignment.Far;
                    else
                        return StringAlignment.Near;
                }
                else
                    return base.ImageAlignment;
            }
            set
            {
                base.ImageAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the specialized text to display to the right of the item (e.g. "Ctrl+F").
        /// </summary>
        /// <value>The shortcut key display string.</value>
        [DefaultValue(typeof(String), "")]
        public String ShortcutKeyDisplayString
        {
            get	{	return	this.shortcutKeyDisplayString;	}
            set
            {

                this.shortcutKeyDisplayString	=	value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets the flags used for applying tasteful shimmering and glowing effects.
        /// </summary>
        /// <value>The flags that dictate the type of shim/glow the control should have.</value>
        [Browsable(false)]
        public override ExpandedBoolean EffectsEnabled
        {
            get
            {

                if	(this.Menu !=	null)
                {

                    return	this.Menu.EffectsEnabled;
                }

                return	ExpandedBoolean.Default;
            }
        }

        /// <summary>
        /// Gets whether this instance has an item wthin it that is showing.
        /// </summary>
        /// <value><c>true</c> if this instance is menu open; otherwise, <c>false</c>.</value>
        public Boolean MenuOpen
        {

            get	{	return	this.menuOpen;	}
        }

        /// <summary>
        /// Gets or sets a value indicating whether the checkmark column is shown.
        /// </summary>
        /// <value><c>true</c> if shown; otherwise, <c>false</c>.</value>
        [DefaultValue(typeof(Boolean), "False")]
        public Boolean ShowCheckMargin
        {

            get	{	return	this.showCheckMargin;	}
            set	{	this.showCheckMargin	=	value;	}
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        [DefaultValue(typeof(Boolean), "False")]
        public Boolean Checked
        {

            get
            {

                return	this.menuItemChecked;
            }
            set
            {

                // Setting the same value does nothing, so CheckedChanged fires only on a real
                // change.
                if ( this.menuItemChecked	!=	value )
                {

                    this.menuItemChecked	=	value;
                    this.Invalidate();
                    this.OnCheckedChanged( this, EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [check on click].
        /// </summary>
        /// <value><c>true</c> if [check on click]; otherwise, <c>false</c>.</value>
        [DefaultValue(typeof(Boolean), "False")]
        public Boolean CheckOnClick
        {

            get
            {

                return	this.checkOnClick;
            }
            set
            {

                this.checkOnClick	=	value;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when [checked changed].
        /// </summary>
        public event EventHandler CheckedChanged
        {

            add
            {

                this.checkedChanged		+=	value;
            }
            remove
            {

                this.checkedChanged		-=	value;
            }
        }

        #endregion

        #endregion

        #region	Methods

        #region Private Methods

        private void OnCheckedChanged( Object sender, EventArgs e )
        {

            if ( this.checkedChanged	!=	null )
            {

                checkedChanged( sender, e );
            }
        }

		private void OnItemMouseHover( Object sender, EventArgs e )
        {

            OpenOnHoverWorker();
        }

        private void OnItemClick( Object sender, EventArgs e )
        {
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.ParentChanged"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            // The owning Menu comes from the direct parent, or from the parent item if this item
            // is nested. While the item sits in the floating panel neither branch runs, so owner
            // and parentMenuItem keep their earlier values.
            if( this.Parent is Menu )
            {
                this.owner = (Menu)this.Parent;
                if( this.panel != null )
                {
                    panel.SkinPath = this.Menu.PanelDefaultSkinPath;
                    panel.BaseColorType = SkinType.Custom;
                    panel.BaseColor = this.Menu.BaseColor;
                }
            }
            else if( this.Parent is MenuItem )
            {
                this.parentMenuItem = (MenuItem)this.Parent;
                this.owner = this.parentMenuItem.Menu;
                if( this.panel != null )
                {
                    if( this.Menu != null )
                    {
                        panel.SkinPath = this.Menu.PanelDefaultSkinPath;
                        panel.BaseColorType = SkinType.Custom;
                        panel.BaseColor = this.Menu.BaseColor;
                    }
                }
            }
            // Alignment is applied again because TextAlign follows the owning Menu's layout style,
            // which may have just changed with the new parent.
            ApplyTextAlign(this.TextAlign, this.TextFormat);
            SetTextFormatFlags();
            base.OnParentChanged(e);

        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseEnter"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {

            // The close timer is stopped before the submenu might open, so a timer started by the
            // item just left cannot close the menu that is opening.
            this.OpenOnHoverWorker();

            // Only an explicit True opens on hover. Default and other values need a click or a
            // key.
            if ( this.OpenOnHover	==	ExpandedBoolean.True )
            {

                this.OpenMenu();
            }

            base.OnMouseEnter( e );
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseLeave"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            this.CloseOnHoverWorker();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseClick"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {

            // If we're pushed down, we shouldn't be doing anything.
            if ( this.IsMouseDown )
            {

                return;
            }

            if ( e.Button	==	MouseButtons.Left )
            {
                //Is this a top level item?
                if (this.ParentMenuItem == null)
                {
                    if (!this.MenuOpen)
                    {
                        this.OpenMenu();
                    }
                    else
                    {
                        this.CloseMenu();
                    }
                }
                else
                {
                    // A nested item with children opens its submenu and ignores a second click. A
                    // leaf item closes the whole menu chain through the Menu, which needs Menu to
                    // be non-null.
                    if (this.ControlHandles.Length > 0)
                    {
                        if (!this.MenuOpen)
                            this.OpenMenu();
                    }
                    else
                    {
                        this.Menu.CloseMenuItems();
                    }
                }

                // The check state flips after the menu has been opened or closed, so
                // CheckedChanged handlers see the menus already updated.
                if ( this.CheckOnClick )
                {

                    this.Checked	=	!this.Checked;
                }
            }

            base.OnMouseClick( e );
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.ControlAdded"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ControlEventArgs"></see> that contains the event data.</param>
        protected override void OnControlAdded(ControlEventArgs e)
        {

            e.Control.Visible			=	false;
            e.Control.Click				+=	new EventHandler( this.OnItemClick );
            e.Control.MouseEnter		+=	new EventHandler( this.OnItemMouseHover );
            e.Control.MouseLeave		+=	delegate( Object o, EventArgs args ){ this.CloseOnHoverWorker(); };
            // Outside design mode ControlHandles is the child list. DrawText and OnPaint count
            // Controls instead in the designer because handles are not collected there.
            if( this.DesignMode == false )
            {
                // The handle is only recorded once. Re-adding a child, as CloseMenu does when it
                // parents children back to this item, must not grow ControlHandles. Reading Handle
                // also creates the child's window if it does not exist yet.
                bool addHandle = false;
                foreach( IntPtr controlHandle in this.ControlHandles )
                {
                    if (e.Control.Handle == controlHandle)
                        addHandle = true;
                }
                if (addHandle == false)
                {
                    Array.Resize( ref this.ControlHandles, this.ControlHandles.Length + 1 );
                    this.ControlHandles [ this.ControlHandles.Length - 1 ]	=	e.Control.Handle;
                }
            }

            this.Invalidate();

            base.OnControlAdded(e);

        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.ControlRemoved" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.ControlEventArgs" /> that contains the event data.</param>
        protected override void OnControlRemoved(ControlEventArgs e)
        {

            this.Invalidate();

            base.OnControlRemoved(e);
        }

        /// <summary>
        /// Draws the <see cref="T:System.String"></see> on the<see cref="P:System.Windows.Forms.PaintEventArgs.Graphics"></see> property.
        /// </summary>
        /// <param name="text">The text to draw.</param>
        /// <param name="pevent">A <see cref="T:Dranefen.GUI.ControlPaintEventArgs"></see> of a <see cref="T:System.Windows.Forms.PaintEventArgs"></see> where <see cref="P:System.Windows.Forms.PaintEventArgs.Graphics"></see> specifies the graphics surface to paint on.</param>
        /// <param name="location">The location to draw the text at.</param>
        /// <param name="textColor">The color of the text to draw.</param>
        /// <param name="font">The font to use while drawing the text.</param>
        protected override void DrawText(String text, PaintEventArgs pevent, Rectangle location, Color textColor, Font font)
        {

            if	( this.Menu	!=	null )
            {

                // Items with children lose room on the text side taken by the submenu arrow, so
                // the caption cannot run under it. ControlHandles is used because Controls is
                // empty while the submenu is open.
                int	childCount	=	this.ControlHandles.Length;

                if( this.DesignMode )
                    childCount = this.Controls.Count;

                if	( childCount >	0 )
                {

                    switch( this.Menu.ItemsLayoutStyle )
                    {

                        case Menu.LayoutStyles.Top:

                            location.Width	-=	this.Menu.Arrow.Down.Width;
                            break;

                        case Menu.LayoutStyles.Bottom:

                            location.Width	-=	this.Menu.Arrow.Up.Width;
                            break;

                        case Menu.LayoutStyles.Left:

                            location.Width	-=	this.Menu.Arrow.Right.Width;
                            break;

                        default:

                            // In the Right layout the arrow is drawn at the left edge, so the text
                            // rectangle moves right as well as getting narrower.
                            location.X		+=	this.Menu.Arrow.Left.Width;
                            location.Width	-=	this.Menu.Arrow.Left.Width;
                            break;
                    }
                }

                if	( String.IsNullOrEmpty( this.shortcutKeyDisplayString ) == false )
                {

                    StringFormat	strFormat	=	new StringFormat( this.TextFormat );

                    // The shortcut caption is drawn on the side opposite the item text: Near text
                    // puts the shortcut Far and the reverse, while centred text keeps the shortcut
                    // centred.
                    switch( this.TextFormat.Alignment )
                    {

                        case StringAlignment.Center:
                            strFormat.Alignment	=	StringAlignment.Center;
                            break;
                        case StringAlignment.Far:
                            strFormat.Alignment	=	StringAlignment.Near;
                            break;
                        case StringAlignment.Near:
                            strFormat.Alignment	=	StringAlignment.Far;
                            break;
                    }

                    base.DrawText( this.shortcutKeyDisplayString, pevent, location, this.ForeColor, this.Font, strFormat );

                }

                if	(	this.ParentMenuItem			!=	null
                    &&	this.ParentMenuItem.ShowCheckMargin	)
                {

                    Bitmap	checkbox	=	this.Checked ? this.Menu.CheckBox.Checked : this.Menu.CheckBox.Unchecked;

                    // The check box takes a column at the left of the item, so the text area is
                    // shifted right by its width. Whether the column is shown is decided by the
                    // parent's ShowCheckMargin, not this item's.
                    location.Width	-=	checkbox.Width;
                    location.X		+=	checkbox.Width;

                    // The box is drawn at x = 0 and centred vertically. Example: height 24 and a
                    // 16-pixel box give y = 4.
                    pevent.Graphics.DrawImageUnscaled( checkbox, new Point( 0, (this.ClientRectangle.Height - checkbox.Height) / 2 ) );
                }
            }

            base.DrawText( text, pevent, location, textColor, font );
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
		 		    base.OnPaint(pevent);

                    // The submenu arrow is only painted for items that have children. Design mode
                    // counts Controls for the same reason as in DrawText.
                    int	childCount	=	this.ControlHandles.Length;

                    if( this.DesignMode )
                        childCount = this.Controls.Count;

                    if ( this.Menu != null )
                    {

                        if	( childCount >	0 )
                        {

                            Bitmap	b;
        switch( this.Menu.ItemsLayoutStyle )
        {

        	case Menu.LayoutStyles.Top:
        	
        						// Top-level items point their arrow the way the submenu opens,
        						// down for Top and up for Bottom. Nested items in those layouts
        						// open sideways and use the right arrow.
        						if ( this.Parent is Menu )
        						{
        						b = this.Menu.Arrow.Down;
        						break;
        						}
        	 					 
        	 					 b = this.Menu.Arrow.Right;
        						break;
        	
        	case Menu.LayoutStyles.Bottom:
        	
        						if ( this.Parent is Menu )
        						{
        						b = this.Menu.Arrow.Up;
        						break;
        						}
        						
                                b = this.Menu.Arrow.Right;
        						break;	
        						
      			case Menu.LayoutStyles.Left:
                                b = this.Menu.Arrow.Right;
        						break;

        	// Only the Right layout reaches here. Its submenus open to the left, so the left arrow
        	// is used and drawn at the item's left edge in the else branch below.
        	default:
                            b = this.Menu.Arrow.Left;
        						break;
        }

                            if	(	this.Menu.ItemsLayoutStyle ==	Menu.LayoutStyles.Top
                                ||	this.Menu.ItemsLayoutStyle ==	Menu.LayoutStyles.Bottom
                                ||	this.Menu.ItemsLayoutStyle ==	Menu.LayoutStyles.Left		)
                              {

                                if ( this.Enabled )
                                { 

                                    // The arrow is placed against the right edge and centred
                                    // vertically. Example: width 100, height 24 and a 10x10 arrow
                                    // give (90, 7).
                                    pevent.Graphics.DrawImageUnscaled( b, new Point( this.ClientSize.Width - b.Width, (this.ClientSize.Height - b.Height) / 2 ) );
                                }
                                else
                                {
                                    ImageAttributes ia = new ImageAttributes();

                                    ColorMatrix cm = new ColorMatrix();
                                    // Matrix33 scales alpha, so a disabled item draws its arrow at
                                    // half opacity with the colours unchanged.
                                    cm.Matrix33 = .5F;

                                    ia.SetColorMatrix( cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );

                                    pevent.Graphics.DrawImage( b, new Rectangle(new Point( this.ClientSize.Width - b.Width, (this.ClientSize.Height - b.Height) / 2 ), b.Size), 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, ia );
                                }

                            }
                             else
                             {
                                if ( this.Enabled )
                                { 

                                    pevent.Graphics.DrawImageUnscaled( b, new Point( 0, (this.ClientSize.Height - b.Height) / 2 ) );
                                }
                                else
                                {
                                    ImageAttributes ia = new ImageAttributes();

                                    ColorMatrix cm = new ColorMatrix();
                                    cm.Matrix33 = .5F;

                                    ia.SetColorMatrix( cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap );

                                    pevent.Graphics.DrawImage( b, new Rectangle(new Point( 0, (this.ClientSize.Height - b.Height) / 2 ), b.Size), 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, ia );
                                }
                             }
                        }
                    }


        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="pevent">The paint event data.</param>
        /// <param name="imageOffset">The image offset.</param>
        protected override void DrawImage(PaintEventArgs pevent, Point imageOffset)
        {

            Point	checkMarginMove	=	Point.Empty;

            if	(	this.ParentMenuItem			!=	null
                &&	this.ParentMenuItem.ShowCheckMargin	)
            {

                Bitmap	checkbox	=	this.Checked ? this.Menu.CheckBox.Checked : this.Menu.CheckBox.Unchecked;

                // The image moves right by the check box width so it does not overlap the check
                // column drawn in DrawText.
                checkMarginMove.X	+=	checkbox.Width;
            }

            base.DrawImage( pevent, checkMarginMove );
        }

        /// <summary>
        /// Opens the item's <see cref="System.Windows.Forms.Control.ControlCollection"/> collection.
        /// </summary>
        public void OpenMenu()
        {

            int	updatedYPaint	=	 0;
            int	updatedXPaint	=	 0;
            int	backgroundXMove;
            int	backgroundYMove;
            int	backgroundBottomMove;
            int	backgroundRightMove;
            int	itemTopMove;
            int	itemLeftMove;
            int	itemBottomMove;

            Point p;
            Point p2;

        //	Sets	all	necessary	variables.

        //	Background	Panel	variables.
            Rectangle	clientRect	=	this.panel.GetClientRectangle();

            // These four values are the panel skin's borders, measured as the gap between the
            // panel bounds and its client rectangle. Some layouts below subtract them so the
            // panel's client area, not its outer edge, lines up with the item.
            backgroundYMove			=	clientRect.Top;											//	Up
            backgroundXMove			=	clientRect.Left;										//	Left
            backgroundBottomMove	=	this.panel.Height - clientRect.Bottom;					//	Down
            backgroundRightMove		=	this.panel.Width - clientRect.Right;					//	Right

        //////////
        //	Item	variables.

            clientRect				=	this.GetClientRectangle();

            // The item's own skin borders, used the same way to line the submenu up with the
            // item's content rather than its outer bounds.
            itemTopMove				=	clientRect.Top;						//	Up
            itemLeftMove			=	clientRect.Left;					//	Left
            itemBottomMove			=	this.Height - clientRect.Bottom;	//	Down
            p						=	this.PointToScreen( Point.Empty );
            p2						=	this.TopLevelControl.PointToScreen( Point.Empty );
            // The item's position relative to the top-level control is taken from the difference
            // of the two screen points. This is the coordinate space the panel is placed in once
            // it is parented to TopLevelControl.
            Rectangle	itemClient	=	new Rectangle( new Point( p.X - p2.X, p.Y - p2.Y ), this.Size );

            //	Make	sure	our	peers	are	all	closed.
            if	( this.Parent is Menu )
            {

                // A top-level item closes every open menu item through the Menu. A nested item
                // closes only its siblings, so its ancestors stay open.
                this.Menu.CloseMenuItems();
            }
            else
            {

                this.CloseSiblings( this );
            }

            //	Align	according	to	the	layout	style.
            switch ( this.Menu.ItemsLayoutStyle )
            {

                case Menu.LayoutStyles.Top:

                    if	( parentMenuItem != null )
                    {

                        // A nested submenu opens beside its parent panel. this.Parent is that
                        // panel at this point, so Parent.Top + Top is the item's y on the
                        // top-level control.
                        updatedYPaint	=	 this.Parent.Top + this.Top + this.SpacingVertical;
                        updatedXPaint	=	 this.Parent.Right + this.SpacingLeft + this.ParentMenuItem.SpacingRight;
                    }
                    else
                    {

                        // Top layout: the first-level submenu drops below the item, GroupSpacing
                        // pixels lower.
                        updatedYPaint	=	itemClient.Bottom + this.Menu.GroupSpacing;
                        updatedXPaint   =	itemClient.Left + this.SpacingLeft - backgroundXMove - itemLeftMove;
                    }

                    break;

                case Menu.LayoutStyles.Left:

                    if( parentMenuItem != null )
                    {

                        updatedYPaint	=	 this.Parent.Top + this.Top + this.SpacingVertical;
                        updatedXPaint	=	 this.Parent.Right + this.SpacingLeft + this.ParentMenuItem.SpacingRight;
                    }
                    else
                    {
                        
                        // Left layout: the panel opens to the right of the item with its top
                        // aligned to the item. The panel and item borders are subtracted so the
                        // first child lines up with the item's content.
                        updatedYPaint	=	 ( itemClient.Top - backgroundYMove ) + this.SpacingVertical - itemTopMove;
                        updatedXPaint	=	 itemClient.Right + this.Menu.GroupSpacing + this.SpacingLeft;
                    }

                    break;

                case Menu.LayoutStyles.Right:

                    if( parentMenuItem != null )
                    {

                        updatedYPaint	=	 this.Parent.Top + this.Top + this.SpacingVertical;
                        // In the Right layout submenus open to the left. The panel is moved left
                        // by its own width (ItemsWidth plus its border widths) and by the spacing.
                        updatedXPaint	=	 this.Parent.Left - backgroundXMove - backgroundRightMove - this.ItemsWidth - this.ParentMenuItem.SpacingLeft - this.SpacingRight;
                    }
                    else
                    {

                        updatedYPaint	=	 ( itemClient.Top - backgroundYMove ) + this.SpacingVertical - itemTopMove;
                        // Same leftward placement for a top-level item, with GroupSpacing as the
                        // gap between the menu and the first panel.
                        updatedXPaint   =	 itemClient.Left - itemLeftMove - backgroundXMove - backgroundRightMove - this.ItemsWidth - this.SpacingLeft - this.Menu.GroupSpacing;
                    }

                    break;

                case Menu.LayoutStyles.Bottom:

                        if( parentMenuItem != null )
                        {

                            updatedYPaint	=	this.Parent.Top + this.Top + this.SpacingVertical;
                            updatedXPaint	=	this.Parent.Right + this.SpacingLeft + this.ParentMenuItem.SpacingRight;
                        }
                        else
                        {

                            // Bottom top-level items start the panel above the item. The rest of
                            // the upward shift is applied after the children are stacked.
                            updatedYPaint	=	itemClient.Top - this.Menu.GroupSpacing - backgroundYMove - backgroundBottomMove - itemTopMove - itemBottomMove;
                            updatedXPaint	=	itemClient.Left + this.SpacingLeft - itemLeftMove;
                        }

                    break;
            }

        #region Item Positioning
        //	Add	a	background	panel	and	offset	our	items	so	that	the	background	is	full	size.

            int	liveCount	=	0;
            for	( int i	=	0; i < this.ControlHandles.Length; i++ )
            {

                MenuItem	child	=	MenuItem.FromHandle( this.ControlHandles[i] ) as MenuItem;

                if	( child != null && ( child.Parent == this || child.Parent == this.panel ) )
                {

                    this.ControlHandles[ liveCount++ ]	=	this.ControlHandles[i];
                }
            }
            Array.Resize( ref this.ControlHandles, liveCount );

            if	( this.ControlHandles.Length > 0 )
            {

                // The panel is hosted on the top-level control rather than on this item so the
                // submenu can draw outside the item's and the menu's bounds. The item position was
                // already turned into top-level coordinates through itemClient.
                this.panel.Parent		=	this.TopLevelControl;
                this.panel.Location	=	new Point( updatedXPaint, updatedYPaint );
                this.panel.BringToFront();

                // From here on updatedYPaint is reused as the running y of the next child inside
                // the panel, not the panel's position.
                updatedYPaint			=	0;
            }

            for	( int i	=	0; i < this.ControlHandles.Length; i++ )
            {

                //	Position	the	items	inside	the	submenu.
                MenuItem	cur	=	(MenuItem) MenuItem.FromHandle(this.ControlHandles[i]);

                cur.Location	=	new Point( 0, updatedYPaint );
                // Every child takes this item's height and ItemsWidth, so the child's own size is
                // overwritten each time the menu opens.
                cur.Height		=	this.Height;
                // Children stack downwards with SpacingBetween after each one. Example: Height 20,
                // SpacingBetween 2 and three children give y values 0, 22 and 44, and the counter
                // ends at 66.
                updatedYPaint	+=	cur.Height + this.SpacingBetween;
                cur.Width		=	this.ItemsWidth;
                // Changing the parent takes the child out of this item's Controls collection.
                // OnControlRemoved runs but ControlHandles keeps the handle.
                cur.Parent		=	this.panel;
                cur.BringToFront();

                cur.Visible	=	true;
            }
        #endregion

            /////////

            this.panel.SetClientSize(new Size(this.ItemsWidth, Math.Abs(updatedYPaint - itemTopMove)));
            
            // Only top-level Bottom items grow upward. Nested items in every layout grow downward
            // beside their parent panel.
            if ( this.ParentMenuItem == null && this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Bottom )
            {
                // For the Bottom layout at the top level, the panel is lifted by the stacked
                // height so the submenu grows upward from above the item. This needs updatedYPaint
                // to still hold the stacked height from the loop.
                this.panel.Top -= updatedYPaint;
            }
           
            this.panel.Visible	        = true;
            

        /////

            this.menuOpen = true;

        }

        /// <summary>
        /// Closes the item's <see cref="System.Windows.Forms.Control.ControlCollection"/>.
        /// </summary>
        public void CloseMenu()
        {

            this.panel.Visible				=	false;
            // Detaching the panel from the top-level control keeps a closed submenu from staying
            // in that control's z-order or hit-testing.
            this.panel.Parent				=	null;
            for( int i = 0; i < this.ControlHandles.Length; i ++ )
            {

                MenuItem	mi	=	(MenuItem) MenuItem.FromHandle(this.ControlHandles[i]);

                mi.CloseMenu();
                // Each child is handed back to this item so it is a child again the next time
                // OpenMenu runs. Its own submenu is closed first so no nested panel stays on the
                // top-level control.
                mi.Parent		=	this;
                continue;
            }

            this.menuOpen	=	false;
        }

        /// <summary>
        /// Closes all sibling menus in relation to this item.
        /// </summary>
        public void CloseSiblings()
        {

            if	( this.ParentMenuItem !=	null )
            {

                // This overload closes every sibling including this item. Use the other overload
                // to keep one open.
                foreach	( IntPtr id in this.ParentMenuItem.ControlHandles )
                {

                    ( (MenuItem) MenuItem.FromHandle( id ) ).CloseMenu();
                }

                return;
            }

            // Top-level items have no parent item, so the Menu closes its items, given this one.
            this.owner.CloseMenuItems( this );
        }

        /// <summary>
        /// Closes all sibling menus in relation to the specified item.
        /// </summary>
        /// <param name="openMenuItem">The only open item.</param>
        public void CloseSiblings( MenuItem openMenuItem )
        {

            if	( this.ParentMenuItem != null )
            {

                foreach	( IntPtr id in this.ParentMenuItem.ControlHandles )
                {

                    // Handles are compared instead of references because the parent keeps its
                    // children only as handles.
                    if	( id != openMenuItem.Handle )
                    {

                        ( (MenuItem) MenuItem.FromHandle( id ) ).CloseMenu();
                    }
                }

                return;
            }

            this.owner.CloseMenuItems( this );
        }

        /// <summary>
        /// The OpenOnHover closedown handler.
        /// </summary>
        private void CloseOnHoverWorker()
        {

            if ( this.Menu != null )
            {

                // Have the menu close its submenus.
                this.Menu.CloseTimer.Start();
            }
        }

        /// <summary>
        /// The OpenOnHover openup handler.
        /// </summary>
        private void OpenOnHoverWorker()
        {

            if ( this.Menu != null )
            {

                // Don't auto close.
                this.Menu.CloseTimer.Stop();
            }
        }

        #endregion

        #region Protected Override Methods
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.KeyUp"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"></see> that contains the event data.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if(this.ParentMenuItem != null)
            {

                // The item's position among its siblings comes from the parent's handle list,
                // which is also the order OpenMenu stacks them in.
                int index = Array.IndexOf(this.parentMenuItem.ControlHandles, this.Handle);
                // && binds tighter than ||, so this reads as (Top, Left or Right layout and Up) or
                // (Bottom layout and Down). In Bottom layout the visual order is flipped because
                // the panel grows upward.
                if (	(		this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Top
                    ||		this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Left
                    ||		this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Right	)

                    &&		e.KeyCode == Keys.Up
                    ||		this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Bottom
                    &&		e.KeyCode == Keys.Down														)
                {

                    if( index - 1 >= 0 )
                    {

                        MenuItem	mi	=	(MenuItem) MenuItem.FromHandle( this.parentMenuItem.ControlHandles[ index - 1 ] );
                        mi.Focus();
                    }
                    else if( this.ParentMenuItem.Parent is Menu )
                    {
                        //Unexpand the parent if its a toplevel item
                        this.ParentMenuItem.CloseMenu();
                        this.ParentMenuItem.Focus();
                    }
                }

                if	(	(		this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Top
                            ||	this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Left
                            ||	this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Right	)

                            &&		e.KeyCode == Keys.Down

                            ||	this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Bottom

                            &&	e.KeyCode == Keys.Up															)
                {

                    if( index + 1 < this.ParentMenuItem.ControlHandles.Length )
                    {

                        MenuItem	mi	=	(MenuItem) MenuItem.FromHandle( this.parentMenuItem.ControlHandles[ index + 1 ] );
                        mi.Focus();
                    }
                }

                switch( e.KeyCode )
                {

                    case Keys.Up:
                        break;

                    // In the Right layout submenus open to the left, so Left opens this item's
                    // submenu and Right goes back to the parent. The other layouts do the
                    // opposite.
                    case Keys.Left:

                        if( this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Right )
                            this.OpenMenu();
                        else
                        {
                            this.ParentMenuItem.CloseMenu();
                            this.ParentMenuItem.Focus();
                        }
                        break;

                    case Keys.Right:

                        if( this.Menu.ItemsLayoutStyle != Menu.LayoutStyles.Right )
                            this.OpenMenu();
                        else
                        {
                            this.ParentMenuItem.CloseMenu();
                            this.ParentMenuItem.Focus();
                        }
                        break;
                }
            }
            else if(this.Parent is Menu)
            {
                if(this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Bottom || this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Top)
                {
                    switch(e.KeyCode)
                    {
                        case Keys.Left:
                            // Horizontal top-level bars move between items with Left and Right and
                            // wrap around. The arrow that points toward where the submenu opens is
                            // the one that opens it.
                            this.Menu.SelectNextControl(this, false, true, false, false);
                            break;
                        case Keys.Right:
                            this.Menu.SelectNextControl(this, true, true, false, false);
                            break;
                        case Keys.Down:
                            if(this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Top)
                                OpenMenu();
                            break;
                        case Keys.Up:
                            if(this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Bottom)
                                OpenMenu();
                            break;
                    }
                }
                else
                {
                    switch(e.KeyCode)
                    {
                        // Vertical top-level menus use Up and Down to move between items. Left or
                        // Right opens the submenu only toward the side it opens on.
                        case Keys.Up:
                            this.Menu.SelectNextControl(this, false, true, false, false);
                            break;
                        case Keys.Down:
                            this.Menu.SelectNextControl(this, true, true, false, false);
                            break;
                        case Keys.Left:
                            if(this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Right)
                                OpenMenu();
                            break;
                        case Keys.Right:
                            if(this.Menu.ItemsLayoutStyle == Menu.LayoutStyles.Left)
                                OpenMenu();
                            break;
                    }
                }
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Raised when the user releases the mouse.
        /// </summary>
        protected override void ButtonReleased()
        {

            // When first-level push state is on, releasing the mouse makes this item the only
            // pushed one: every other item in the Menu is reset to Normal and redrawn. The base
            // release, which would clear the push, is skipped.
            if	( this.EnablePushState )
            {

                // The cast means every control in Menu.Items must be a MenuItem, or this loop
                // throws.
                foreach	( MenuItem item in this.Menu.Items )
                {

                    if	( item == this )
                    {

                        continue;
                    }

                    item.UIState = ControlStates.Normal;
                    item.Pushed = false;

                    item.Invalidate();
                }

                UIState	=	ControlStates.Pushed;
                Pushed = true;

                return;
            }

            base.ButtonReleased();
        }

        #endregion

        #endregion

    }
}
