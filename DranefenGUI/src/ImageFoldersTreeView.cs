/*
 * Draws a scrollable, owner-painted tree of image folders and builds each row's previews and
 * subfolder lists lazily as rows come into view; each row shows a composite preview of up to three
 * pictures beside the folder name. ImageFoldersTreeView owns the hidden root ImagesFolderNode, the
 * selection list, the scroll bars and the animated vertical offset. Nodes read the host's scale,
 * style and offsets to lay themselves out in GetLocations, to hit-test in Search and to paint in
 * Draw. Painting a visible node queues its preview build on QueueManager and arms a one-shot
 * timer. That timer's work marshals PostBuild back to the UI thread, and PostBuild lists
 * subdirectories, keeps the ones holding pictures unless ShowAllFolders is set, and calls
 * RefreshLayout. Folder picture counts and sample paths live in CachedFolders, which is keyed by
 * full path and saved as XML; LoadState has to run before any folder is added, because every
 * node's Info setter reads that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Threading;
using Dranefen.Thumbnails;
using Dranefen.General;
using System.Xml;
using System.Xml.Serialization;
using Dranefen.General.Threading;
using Dranefen.Skin;

namespace Dranefen.GUI
{
    /// <summary>
    /// This component contains a TreeView which displays only combination of button and folder preview, maximized for speed 
    /// when displaying thousands of folders and their preview equivalents
    /// </summary>
    public sealed class ImageFoldersTreeView : Control
    {
        /// <summary>
        /// Stays null until LoadState runs. Every ImagesFolderNode.Info assignment calls
        /// GetFolderData on it through FolderCache, so adding a folder before LoadState throws a
        /// NullReferenceException.
        /// </summary>
        CachedFolders cachedFolders;

        #region ImagesFolderNode

        /// <summary>
        /// Set by OnMouseMove and cleared by OnMouseLeave. Draw compares each node against it to
        /// choose the hover colours, so only one row is highlighted at a time.
        /// </summary>
        ImagesFolderNode hoveredNode;
        /// <summary>
        /// Hidden sentinel node with no Parent and no Info. Its SubFolders are the top-level
        /// folders added through AddFolder. It takes no row in the layout, and it is replaced as a
        /// whole by RebuildTree.
        /// </summary>
        ImagesFolderNode root;
        /// <summary>
        /// Zero or negative: painting adds it to a node's tree Y, and mouse handlers subtract it
        /// from the pointer Y. For example, with the view scrolled 300 pixels down it is -300, so a
        /// node at tree Y 350 is painted at client Y 50.
        /// </summary>
        int verticalOffset = 0;
        string[] searchPatterns;
        int levelIndent = 20;
        int verticalSpacing = 10;
        /// <summary>
        /// Length of the vertical scroll animation in milliseconds. effectTimer_Tick divides the
        /// elapsed time by it to get the tween progress.
        /// </summary>
        int scrollTime = 1000;
        Tween.TweenType tweenType = Tween.TweenType.CurveIntersection3;
        int tweenForce = 4;
        bool useScrollEffect = true;
        /// <summary>
        /// Multiplies NodeHeight, NodeLevelIndent and the style sizes. It is applied only through
        /// FolderHeight, LevelIndent and StylePreferencesStructure.MatchStyles.
        /// </summary>
        float scaleFactor = 1.0f;
        int horizontalOffset = 0;        

        /// <summary>
        /// Gets node currently under the mouse cursor
        /// </summary>
        [Browsable(false)]
        public ImagesFolderNode HoverNode
        {
            get
            {
                return hoveredNode;
            }
        }

        /// <summary>
        /// Gets a height on the ImagesFolderTreeEntry in pixels including borders for current font sizes and scale factor
        /// </summary>
        [Browsable(false)]
        public int FolderHeight
        {
            get
            {
                // Truncates toward zero, so NodeHeight 100 at ScaleFactor 0.75 gives 75, and at
                // 1.333 gives 133. Row height, scroll steps and hit-testing all use this scaled
                // value.
                return (int)((float)NodeHeight * ScaleFactor);
            }
        }

        /// <summary>
        /// Gets a measurement, level indent of tree nodes in pixels including borders for current font sizes and scale factor
        /// </summary>
        [Browsable(false)]
        public int LevelIndent
        {
            get
            {
                // Same truncating scale as FolderHeight; for example, NodeLevelIndent 20 at
                // ScaleFactor 1.5 gives 30 pixels per tree level in GetLocations.
                return (int)((float)NodeLevelIndent * ScaleFactor);
            }
        }

        /// <summary>
        /// Gets number of pixels that current tree view is scrolled down
        /// </summary>
        [Browsable(false)]
        public int VerticalOffset
        {
            get
            {
                return verticalOffset;
            }
        }

        /// <summary>
        /// Gets object containing properties that change appearance of the tree view
        /// </summary>
        [Browsable(false)]
        public StylePreferencesStructure StylePreferences
        {
            get
            {
                return stylePreferences;
            }
        }

        /// <summary>
        /// Gets a currently used selection type
        /// </summary>
        [Browsable(false)]
        public SelectionTypes SelectionType
        {
            get
            {
                // Read live from Control.ModifierKeys on every access, so two reads in one handler
                // can differ if keys change in between. The comparisons are exact: Ctrl+Alt or Alt
                // alone fall through to Single, and only Ctrl+Shift together gives MultipleRange.
                if (SelectionEnabled)
                {
                    if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
                        return SelectionTypes.MultipleRange;
                    else if (Control.ModifierKeys == Keys.Control)
                        return SelectionTypes.Multiple;
                    else if (Control.ModifierKeys == Keys.Shift)
                        return SelectionTypes.Range;
                    else
                        return SelectionTypes.Single;
                }
                else
                    return SelectionTypes.None;
            }
        }
        
        /// <summary>
        /// Gets value indicating whether vertical scroll (at the right side of the control) is 
        /// visible (because of scalable content)
        /// </summary>
        [Browsable(false)]
        public bool VScroll
        {
            get
            {
                return vScroll.Visible;
            }
        }

        /// <summary>
        /// Gets value indicating whether horizontal scroll (at the bottom side of the control) is 
        /// visible (because of scalable content)
        /// </summary>
        [Browsable(false)]
        public bool HScroll
        {
            get
            {
                return hScroll.Visible;
            }
        }

        /// <summary>
        /// Gets current selection list
        /// </summary>
        [Browsable(false)]
        public ImagesFolderNodeSelectionList Selection
        {
            get
            {
                return selection;
            }
        }

        /// <summary>
        /// Gets root folder the tree is built from
        /// </summary>
        [Browsable(false)]
        public ImagesFolderNode Root
        {
            get
            {
                return root;
            }
        }

        /// <summary>
        /// Exposes the ISelectable view of the selection. Clear, AddNode and RemoveNode are
        /// explicit interface members, so code outside this class can read the list through
        /// Selection but cannot change it.
        /// </summary>
        ISelectable EditableSelection
        {
            get
            {
                return selection;
            }
        }

        internal ImagesFolderNode FocusedNode
        {
            get
            {
                return focusedNode;
            }
        }

        CachedFolders FolderCache
        {
            get
            {
                return cachedFolders;
            }
        }

        #endregion

        #region ImageFoldersTreeView properties

        /// <summary>
        /// Gets or sets value indicating whether selections can be made in the tree view
        /// </summary>
        [DefaultValue(true)]
        public bool SelectionEnabled
        {
            get
            {
                return selectionEnabled;
            }
            set
            {
                selectionEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets height of one entry with borders included in the tree view in pixels (before scaling)
        /// </summary>
        [DefaultValue(100)]
        public int NodeHeight
        {
            get
            {
                return nodeHeight;
            }
            set
            {
                nodeHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets search patterns (DOS based) that should be included in each preview and processed when updating
        /// a node
        /// </summary>
        public string[] SearchPatterns
        {
            get
            {
                return searchPatterns;
            }
            set
            {
                searchPatterns = value;
            }
        }

        /// <summary>
        /// Gets or sets width of one indentation level for tree folders (before scaling)
        /// </summary>
        [DefaultValue(100)]
        public int NodeLevelIndent
        {
            get
            {
                return levelIndent;
            }
            set
            {
                levelIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets vertical spacing between two consequent folders
        /// </summary>
        [DefaultValue(10)]
        public int VerticalSpacing
        {
            get
            {
                return verticalSpacing;
            }
            set
            {
                verticalSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets a TweenType used when scrolling vertically in the tree view
        /// </summary>
        public Tween.TweenType TweenType
        {
            get
            {
                return tweenType;
            }
            set
            {
                tweenType = value;
            }
        }

        /// <summary>
        /// Gets or sets time needed to perform vertical scroll
        /// </summary>
        [DefaultValue(1000)]
        public int ScrollTime
        {
            get
            {
                return scrollTime;
            }
            set
            {
                scrollTime = value;
            }
        }

        /// <summary>
        /// Gets or sets a TweenForce used when scrolling vertically in the tree view
        /// </summary>
        [DefaultValue(4)]
        public int TweenForce
        {
            get
            {
                return tweenForce;
            }
            set
            {
                tweenForce = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether an effect should be used when scrolling in the tree view
        /// </summary>
        [DefaultValue(true)]
        public bool UseScrollEffect
        {
            get
            {
                return useScrollEffect;
            }
            set
            {
                useScrollEffect = value;
            }
        }

        /// <summary>
        /// Gets or sets current scale factor of this tree view which affects measurements and font sizes displayed
        /// </summary>
        [DefaultValue(1f)]
        public float ScaleFactor
        {
            get
            {
                return scaleFactor;
            }
            set
            {
                    scaleFactor = value;

                    // MatchStyles must run before RefreshLayout, because GetLocations advances
                    // rows by StylePreferences.GuidesHeight, and only MatchStyles recomputes that
                    // value for the new scale.
                    StylePreferences.MatchStyles();

                    RefreshLayout();

                    Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a context menu that is shown when OnContextMenuRequest event is fired
        /// </summary>
        public ContextMenuStrip ImagesFolderContextMenu
        {
            get
            {
                return imagesFolderContextMenu;
            }
            set
            {
                imagesFolderContextMenu = value;
            }
        }

        /// <summary>
        /// Fallback colour taken from a fresh default skin design. It is used whenever
        /// BaseColorType is neither Custom nor resolvable from an enclosing skinned form.
        /// </summary>
        Color baseColor = new ChameleonForm.SkinDesignStructure().BasicBaseColor;
        /// <summary>
        /// Holds whatever was assigned to BaseColor. The getter returns it only while BaseColorType
        /// is Custom.
        /// </summary>
        Color customBaseColor;
        SkinType baseColorType = SkinType.Inherit;

        /// <summary>
        /// Gets or sets base color for objects selection, hover and custom inner objects' color
        /// </summary>
        [DefaultValue(typeof(Color), "Gray")]
        public Color BaseColor
        {
            get
            {
                // Resolution order: Custom returns customBaseColor. Inherit returns the enclosing
                // SkinnedForm's BasicBaseColor when the form is one and that colour is not Empty.
                // Every other case returns baseColor. The setter writes only customBaseColor, so
                // an assigned colour has no visible effect until BaseColorType is set to Custom.
                switch (BaseColorType)
                {
                    case SkinType.Custom:
                        return customBaseColor;
                    case SkinType.Inherit:
                        // FindForm is walked up to three times here; a control that is not yet on
                        // a form gets null, which fails the type test and falls back to baseColor.
                        if (FindForm() is SkinnedForm && ((SkinnedForm)FindForm()).SkinDesign.BasicBaseColor != System.Drawing.Color.Empty)
                            return ((SkinnedForm)FindForm()).SkinDesign.BasicBaseColor;
                        break;
                }

                return baseColor;
            }
            set
            {
                customBaseColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a type of a skin that will take effect on BaseColor property
        /// </summary>
        [DefaultValue(SkinType.Inherit)]
        public SkinType BaseColorType
        {
            get
            {
                return baseColorType;
            }
            set
            {
                baseColorType = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a time in miliseconds after which subfolders are loaded for displaying
        /// </summary>
        [DefaultValue(1000)]
        public int LoadingSubfoldersSuspendTime
        {
            get
            {
                return loadingSubfoldersSuspendTime;
            }
            set
            {
                loadingSubfoldersSuspendTime = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether all folders should be displayed, even if they are empty
        /// </summary>
        [DefaultValue(false)]
        public bool ShowAllFolders
        {
            get
            {
                return showAllFolders;
            }
            set
            {
                showAllFolders = value;
            }
        }

        #endregion

        #region Tree modify

        /// <summary>
        /// Rebuilds current tree
        /// </summary>
        public void RebuildTree()
        {
            // Rebuilds without restoring expansion, so every top-level folder comes back
            // collapsed.
            RebuildTree(false);
        }

        /// <summary>
        /// Rebuilds current tree with option to save the current state
        /// </summary>
        public void RebuildTree(bool saveState)
        {
            // Snapshots the expanded paths first, because the nodes that hold that state are
            // disposed a few steps later.
            string[] previousState = null;

            if (saveState)
            {
                previousState = GetCurrentTreeState();
            }

            // Only top-level paths are kept; subfolder nodes are rebuilt lazily again by Draw or
            // by expansion.
            List<string> items = new List<string>();

            // Must run before root.Dispose, which sets the root's subfolder list to null.
            foreach (ImagesFolderNode item in root.SubFolders)
            {
                items.Add(item.Info.FullName);
            }

            // Pending preview and subfolder jobs are aborted before their nodes are disposed.
            QueueManager.Abort();

            // Disposing the old root disposes every descendant node's preview bitmap and timer
            // before the new, empty root takes its place.
            root.Dispose();
            root = new ImagesFolderNode(this);

            // Re-adds folders in their previous order. Each AddFolder re-reads the cache entry,
            // which rescans a folder only if its timestamp changed.
            foreach (string item in items)
            {
                AddFolder(item);
            }

            if (saveState)
            {
                // SetCurrentTreeState re-expands nodes whose paths were saved; expanding builds
                // children synchronously, so nested saved paths are restored in the same pass.
                SetCurrentTreeState(previousState);
            }

            previousState = null;
        }

        /// <summary>
        /// Does nothing. Overrides default behavior.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override ContextMenuStrip ContextMenuStrip { get { return null; } set { } }
        /// <summary>
        /// Does nothing. Overrides default behavior.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override ContextMenu ContextMenu { get { return null; } set { } }

        /// <summary>
        /// Builds the search bar docked at the bottom. It stays hidden until Ctrl+F or a typed
        /// character opens it. The buttons hand focus back to the text box, so typing can continue
        /// after clicking them.
        /// </summary>
        void InitializeSearchField()
        {
            searchField.Size = new Size(300, 31);
            searchField.Dock = DockStyle.Bottom;
            searchField.TopBorderColor = Color.Gray;
            searchField.BackColor = SystemColors.Control;
            searchField.Padding = new Padding(0, 1, 0, 0);
            searchField.Visible = false;

            closeSearchUIButton.Location = new Point(1, 5);
            closeSearchUIButton.Size = new Size(24, 24);
            // Hiding the panel is all the close button does; the current selection from the last
            // search stays.
            closeSearchUIButton.MouseDown += (object sender, MouseEventArgs e) =>
            {
                searchField.Visible = false;
            };
            // Keeps keyboard input in the text box when the icon button is clicked.
            closeSearchUIButton.GotFocus += focusTextBox;
            closeSearchUIButton.Image = Resources.Search_Close_Button;

            searchFieldLabel.AutoSize = true;
            searchFieldLabel.Text = "Search: ";

            searchFieldLabel.Location = new Point(28, 4 + 6);

            searchFieldTextBox.Size = new Size(70, 20);
            searchFieldTextBox.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            searchFieldTextBox.Location = new Point(58, 4 + 3);
            // Incremental search runs on every edit. An empty text, or a tree with no folders,
            // clears the selection, resets the colour and disables both buttons.
            searchFieldTextBox.TextChanged += (object sender, EventArgs e) =>
            {
                if (root.SubFolders.Count == 0 || string.IsNullOrEmpty(searchFieldTextBox.Text))
                {
                    EditableSelection.Clear();
                    searchFieldTextBox.BackColor = Color.White;
                    searchDownButton.Enabled = searchUpButton.Enabled = false;
                    Invalidate();

                    return;
                }
                    
                // Starts at the first top-level folder and walks forward with wrap-around, so that
                // folder itself is tested last. For example, with top-level Alpha and Beta both
                // collapsed, typing "a" tests Beta first, then wraps and matches Alpha.
                ImagesFolderNode node = root.SubFolders[0].Search(searchFieldTextBox.Text, true);

                if (node != null)
                {
                    searchDownButton.Enabled = searchUpButton.Enabled = true;
                    searchFieldTextBox.BackColor = Color.White;
                    searchNode(node);
                    return;
                }
                else
                {
                    searchDownButton.Enabled = searchUpButton.Enabled = false;
                    // A reddish background signals no match; the previous selection is left
                    // unchanged.
                    searchFieldTextBox.BackColor = Color.FromArgb(255, 100, 100);
                }
            };
            searchFieldTextBox.KeyDown += searchFieldKeyDown;
            searchDownButton.Location = new Point(searchFieldTextBox.Location.X + searchFieldTextBox.Width + 2, 4);
            searchDownButton.Anchor = (AnchorStyles.Right);
            searchDownButton.Text = "Search down";
            // Search down continues from the last clicked or found node, and passes false as the
            // forward argument, so the walk goes through GetPrevious.
            searchDownButton.MouseDown += (object sender, MouseEventArgs e) =>
            {
                if (root.SubFolders.Count == 0)
                    return;

                // lastSelectedNode is set only by clicks and by searches, so keyboard moves do not
                // change where this search starts.
                ImagesFolderNode startNode = lastSelectedNode;

                // Search stops only on a match or on returning to its start node, so the start
                // must lie on the chain that GetNext and GetPrevious walk. A node under a
                // collapsed non-root parent, or one with no parent, is replaced by the first
                // top-level folder.
                if (startNode.Parent == null || (startNode.Parent.Collapsed && !startNode.Parent.IsRoot))
                    startNode = root.SubFolders[0];

                ImagesFolderNode node = startNode.Search(searchFieldTextBox.Text, false);

                searchNode(node);
            };
            searchDownButton.GotFocus += focusTextBox;
            searchDownButton.Enabled = false;
            searchDownButton.ImageAlignment = System.Drawing.StringAlignment.Near;
            searchDownButton.Size = new Size(80, 25);

            searchUpButton.Location = new Point(searchDownButton.Location.X + searchDownButton.Width + 2, 4);
            searchUpButton.Anchor = (AnchorStyles.Right);
            searchUpButton.Text = "Search up";
            searchUpButton.MouseDown += searchUpClick;
            searchUpButton.GotFocus += focusTextBox;
            searchUpButton.Enabled = false;
            searchUpButton.ImageAlignment = System.Drawing.StringAlignment.Near;
            searchUpButton.Size = new Size(80, 25);

            searchField.Controls.Add(closeSearchUIButton);
            searchField.Controls.Add(searchFieldTextBox);
            searchField.Controls.Add(searchFieldLabel);
            searchField.Controls.Add(searchUpButton);
            searchField.Controls.Add(searchDownButton);

            Controls.Add(searchField);
        }

        /// <summary>
        /// Mirror of the Search down handler, but passes true as the forward argument, so the walk
        /// goes through GetNext.
        /// </summary>
        void searchUpClick(object sender, MouseEventArgs e)
        {
            if (root.SubFolders.Count == 0)
                return;

            ImagesFolderNode startNode = lastSelectedNode;

            if (startNode.Parent == null || (startNode.Parent.Collapsed && !startNode.Parent.IsRoot))
                startNode = root.SubFolders[0];

            ImagesFolderNode node = startNode.Search(searchFieldTextBox.Text, true);

            searchNode(node);
        }

        void focusTextBox(object sender, EventArgs e)
        {
            searchFieldTextBox.Focus();
        }

        /// <summary>
        /// Escape hides the bar and returns focus to the tree, so arrow keys reach OnKeyDown again.
        /// </summary>
        void searchFieldKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                searchField.Visible = false;
                Focus();
            }
        }

        /// <summary>
        /// A null result (no match) leaves the selection and scroll untouched.
        /// </summary>
        void searchNode(ImagesFolderNode node)
        {
            if (node == null)
                return;

            // Replaces the selection with the single found node, and records it in
            // lastSelectedNode, which the next Search up or down starts from.
            EditableSelection.Clear();
            node.Select();
            lastSelectedNode = node;
            // Clearing focusedNode makes the next OnKeyDown reseed keyboard focus from the found
            // node.
            focusedNode = null;

            // Scrolls only when part of the row is outside the viewport, so a fully shown match
            // does not move the view.
            if (!node.IsCompletelyVisible)
                ScrollToNode(node);
        }

        /// <summary>
        /// Adds a root folder passed in the thread parameters and creates watchers for it
        /// </summary>
        void Process(QueuedThreadState state)
        {
            #region Parameters
            // Queued work receives an object array; its first element is the folder path to add
            // under the root.
            string directory = (string)((object[])state.Parameters)[0];
            #endregion

            #region Execution

            // A null parent puts the node under the hidden root, the same as the public AddFolder.
            AddFolder(null, directory);

            // Both watchers cover the whole subtree of the directory and start raising at once;
            // they are kept only in these locals.
            FileSystemWatcher fswFolders = new FileSystemWatcher(directory);
            fswFolders.NotifyFilter = NotifyFilters.FileName;
            fswFolders.IncludeSubdirectories = true;
            fswFolders.EnableRaisingEvents = true;

            FileSystemWatcher fswFiles = new FileSystemWatcher(directory);
            fswFiles.NotifyFilter = NotifyFilters.DirectoryName;
            fswFiles.IncludeSubdirectories = true;
            fswFiles.EnableRaisingEvents = true;

            #endregion
        }

        /// <summary>
        /// Adds a folder to a list of images folders displayed in the tree view
        /// </summary>
        /// <param name="path">Full path to the folder</param>
        public void AddFolder(string path)
        {
            // Forwards a null parent so the new node becomes a top-level folder.
            ImagesFolderNode newNode = null;

            AddFolder(newNode, path);
        }

        /// <summary>
        /// Nodes created under the root insert themselves into root.SubFolders in their
        /// constructor. A node given a deeper parent only records that parent and is not added to
        /// its list here.
        /// </summary>
        void AddFolder(ImagesFolderNode parentNode, string directory)
        {
            ImagesFolderNode newNode = null;

            if (parentNode != null)
                newNode = new ImagesFolderNode(this, parentNode);
            else
                newNode = new ImagesFolderNode(this, root);

            // Setting Info looks up or creates the cache entry, measures the title and updates the
            // horizontal scroll. The duplicate check in Contains is skipped because Info was still
            // null when the constructor added the node, so adding the same path twice yields two
            // top-level rows.
            newNode.Info = new DirectoryInfo(directory);

            // Relayout gives the new node its location and updates the vertical scroll range for
            // the added row.
            RefreshLayout();
        }

        /// <summary>
        /// Recalculates node locations and updates both scroll bars
        /// </summary>
        void RefreshLayout()
        {
            // CollapseAll and ExpandAll set isCollapsing so that hundreds of Collapsed changes
            // cost one layout at the end instead of one each.
            if (isCollapsing)
                return;

            // GetLocations advances this shared cursor row by row. After the walk, its Y is the
            // total content height. For example, three collapsed top-level folders with
            // GuidesHeight 110 give 330.
            Point location = new Point();

            root.GetLocations(ref location);

            totalHeight = location.Y;

            SetVerticalScroll();
            SetHorizontalScroll();
        }

        /// <summary>
        /// Removes a folder from currently selected folder
        /// </summary>
        public void RemoveFolder(ImagesFolderNode node)
        {
            // The node is only unlinked from its parent's list; it is not disposed. node.Parent
            // must be non-null, so the hidden root cannot be removed this way.
            node.Parent.SubFolders.Remove(node);

            RefreshLayout();
        }

        /// <summary>
        /// Clears the view of all folders
        /// </summary>
        public void Clear()
        {
            // Pending queue work is aborted first, then top-level nodes are dropped without
            // Dispose, unlike RebuildTree.
            QueueManager.Abort();

            root.SubFolders.Clear();

            RefreshLayout();
            Invalidate();
        }

        /// <summary>
        /// Checks that specified path is in root folders list
        /// </summary>
        public bool IsPathInList(string path)
        {
            // Splits the path into its chain of ancestors up to the drive root and matches them
            // against built nodes. A path therefore counts as listed when it is a top-level
            // folder, or when it lies below one through child nodes that already exist. FullName
            // comparison is an exact, case-sensitive string match.
            ImagesFolderNode result = root.Search(path, new System.IO.DirectoryInfo(path).Root.FullName, true);
            if (result != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gets all root folders being displayed in the tree view
        /// </summary>
        /// <returns></returns>
        public List<ImagesFolderNode> GetRoots()
        {
            // Returns the root's own list, not a copy, so changing it alters the tree directly and
            // skips RefreshLayout.
            return root.SubFolders;
        }

        /// <summary>
        /// Lets ChangeScrollProperties re-enter itself through Control.Invoke with the same two
        /// arguments.
        /// </summary>
        delegate void scrollInvoker(ScrollBar scroll, ScrollProperty property);

        /// <summary>
        /// Scroll bar properties have to be set on the UI thread, because layout can be recomputed
        /// from queued background work such as Process. Off-thread calls are re-dispatched with a
        /// blocking Invoke.
        /// </summary>
        void ChangeScrollProperties(ScrollBar scroll, ScrollProperty property)
        {
            if (scroll.InvokeRequired)
            {
                scrollInvoker invoker = new scrollInvoker(ChangeScrollProperties);
                // Invoke blocks the calling thread until the UI thread has applied the properties.
                this.Invoke(invoker, new object[] { scroll, property });
            }
            else
            {
                // Visible is set last, so the bar appears only after its range is in place.
                scroll.Minimum = property.Minimum;
                scroll.Maximum = property.Maximum;
                scroll.LargeChange = property.LargeChange;
                scroll.SmallChange = property.SmallChange;
                scroll.Visible = property.Visible;
            }
        }

        /// <summary>
        /// Carries all five scroll settings as one object, so they cross the thread boundary in a
        /// single Invoke.
        /// </summary>
        private sealed class ScrollProperty
        {
            public int Minimum;
            public int Maximum;
            public int LargeChange;
            public int SmallChange;
            public bool Visible;
        }

        /// <summary>
        /// Both scroll bars send focus straight back to the tree, so keys keep arriving in
        /// OnKeyDown instead of moving the bars.
        /// </summary>
        void SetUpScroll()
        {
            vScroll.TabStop = true;
            vScroll.Dock = DockStyle.Right;
            vScroll.Scroll += new ScrollEventHandler(vScroll_Scroll);
            vScroll.GotFocus += new EventHandler(vScroll_GotFocus);
            this.Controls.Add(vScroll);
            hScroll.TabStop = true;
            hScroll.Dock = DockStyle.Bottom;
            hScroll.Scroll += new ScrollEventHandler(hScroll_Scroll);
            hScroll.GotFocus += (object e, EventArgs g) =>
            {
                this.Focus();
            };
            this.Controls.Add(hScroll);

            //Scroll effect timer
            effectTimer = new System.Windows.Forms.Timer();
            // A 20 ms interval gives about 50 animation frames per second for the vertical scroll
            // effect.
            effectTimer.Tick += new EventHandler(effectTimer_Tick);
            effectTimer.Interval = 20;
        }

        void SetScroll()
        {
            SetScroll(true);
        }

        /// <summary>
        /// vScroll.Value is the source of truth. verticalOffset follows it as its negative, either
        /// at once or through the animation. The animation runs only when both this argument and
        /// the UseScrollEffect property are true.
        /// </summary>
        void SetScroll(bool useScrollEffect)
        {
            int prevOffset = vScroll.Value;
            newScrollTarget = -prevOffset;

            if (useScrollEffect && UseScrollEffect)
            {
                // Start offset and start time are captured so each tick can interpolate from where
                // the view actually is, even if a previous animation was cut short.
                verticalOffsetStart = VerticalOffset;
                verticalOffsetStartTime = Environment.TickCount;
                effectTimer.Start();
                return;
            }

            // Stopping the timer first keeps a running animation from overwriting the jump on its
            // next tick.
            effectTimer.Stop();
            verticalOffset = newScrollTarget;
            Invalidate();
        }

        void effectTimer_Tick(object sender, EventArgs e)
        {
            int currentTime = Environment.TickCount;
            // Progress fraction of the animation. For example, with ScrollTime 1000 and 500 ms
            // elapsed it is 0.5; values past 1 are clamped so the last frame lands on the target.
            float time = (float)(currentTime - verticalOffsetStartTime) / (float)ScrollTime;

            if (time > 1)
                time = 1;

            // Eased progress scales the distance. For example, from start 0 toward target -300, an
            // eased value of 0.5 gives offset -150.
            verticalOffset = (int)(Tween.Ease(TweenType, time, TweenForce) * (newScrollTarget - verticalOffsetStart) + verticalOffsetStart);
            
            if (verticalOffset == newScrollTarget)
                effectTimer.Stop();

            // Calls the base Invalidate directly, because this class's Invalidate drops requests
            // while the timer is enabled; only the timer repaints during an animation.
            base.Invalidate();
        }

        /// <summary>
        /// Scrolls a vertical scroll bar
        /// </summary>
        /// <param name="steps">Number of steps to perform - positive values scroll down, negative values scroll up</param>
        void ScrollVertical(int steps)
        {
            ScrollVertical(steps, true);
        }

        void ScrollVertical(int steps, bool useScrollEffect)
        {
            // Clamps the new value to the range a scroll bar can reach. Upward moves stop at
            // Minimum; downward moves stop at Maximum - LargeChange + 1. For example, Maximum 1000
            // and LargeChange 500 cap Value at 501. A hidden bar with Maximum 0 leaves Value
            // unchanged when scrolling down.
            if (steps < 0)
            {
                if (vScroll.Value + steps > vScroll.Minimum)
                    vScroll.Value += steps;
                else
                    vScroll.Value = vScroll.Minimum;
            }
            else
            {
                if (vScroll.Value + steps < vScroll.Maximum - vScroll.LargeChange + 1)
                    vScroll.Value += steps;
                else if (vScroll.Maximum != 0)
                    vScroll.Value = vScroll.Maximum - vScroll.LargeChange + 1;
            }

            SetScroll(useScrollEffect);
        }
        
        /// <summary>
        /// Scrolls tree view to a specified ImagesFolderNode shifting
        /// <para>NOTE: Target node should be visible in the list (root's subfolders, uncollapsed nodes)</para>
        /// </summary>
        public void ScrollToNode(ImagesFolderNode node)
        {
            ScrollToNode(node, true);
        }

        /// <summary>
        /// Scrolls tree view to a specified ImagesFolderNode shifting
        /// <para>NOTE: Target node should be visible in the list (root's subfolders, uncollapsed nodes)</para>
        /// </summary>
        public void ScrollToNode(ImagesFolderNode node, bool useScrollEffect)
        {
            // Does nothing while all content fits and the bar is hidden; the precondition on a
            // visible target matters because Location is stale for nodes inside collapsed
            // subtrees.
            if (vScroll.Visible)
            {
                int nodeY = node.Location.Y;

                // Scrolling down places the node on the bottom edge instead of the top. For
                // example, with Height 400, FolderHeight 100, spacing 10, node Y 1000 and Value
                // 200, the target becomes 1000 - 290 = 710.
                bool scrollDown = (nodeY > vScroll.Value) ? true : false;

                if (scrollDown)
                    nodeY -= (int)(Height - FolderHeight - VerticalSpacing);

                // Clamps the target into the bar's range, so nodes near either end scroll as far
                // as possible instead of throwing on Value.
                if (nodeY > vScroll.Maximum - vScroll.LargeChange - 1)
                    nodeY = vScroll.Maximum - vScroll.LargeChange - 1;
                else if (nodeY < 0)
                    nodeY = 0;

                vScroll.Value = nodeY;

                SetScroll(useScrollEffect);
            }
        }

        /// <summary>
        /// User drags on the bar animate too, because SetScroll() uses the effect by default.
        /// </summary>
        void vScroll_Scroll(object sender, ScrollEventArgs e)
        {
            SetScroll();
        }

        void vScroll_GotFocus(object sender, EventArgs e)
        {
            this.Focus();
        }

        void hScroll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // Horizontal scrolling is immediate; setting HorizontallOffset invalidates on its own.
            HorizontallOffset = hScroll.Value;
        }

        void SetVerticalScroll()
        {
            // set vertical scroll
            ScrollProperty vProp = new ScrollProperty();
            // The bar appears only when content is taller than the control. The range includes
            // extra rows past the end, so the last folder can be scrolled up from the bottom edge.
            if (totalHeight > Height)
            {
                vProp.Minimum = 0;
                vProp.Maximum = totalHeight - Height + (FolderHeight * 5);// 5 additional rows after scroll is done
                // One page is five rows, the same step the mouse wheel uses. For example,
                // FolderHeight 100 gives LargeChange 500.
                vProp.LargeChange = (int)(FolderHeight * 5);
                vProp.SmallChange = (int)(1 * FolderHeight);
                vProp.Visible = true;

                // After content shrinks (for example, after a collapse), a view scrolled past the
                // new end snaps back without animation. With totalHeight 800, Height 500 and
                // offset -600, 600 + 500 exceeds 800, so the offset becomes -300.
                if (-VerticalOffset + Height > totalHeight)
                {
                    effectTimer.Stop();
                    verticalOffset = -(totalHeight - Height);
                }
            }
            else
            {
                // When everything fits, any animation is stopped and the view returns to the top.
                vProp.Visible = false;
                vProp.Minimum = 0;
                vProp.Maximum = 0;
                effectTimer.Stop();
                verticalOffset = 0;
            }

            ChangeScrollProperties(vScroll, vProp);
        }

        /// <summary>
        /// Internal because every node calls it when its measured title width changes. Each call
        /// walks all nodes reachable through expanded parents.
        /// </summary>
        internal void SetHorizontalScroll()
        {
            // set horizontal scroll
            ScrollProperty vProp = new ScrollProperty();
            int nodesRightMargin = GetRightMaxNodeMargin();
            if (nodesRightMargin > Width)
            {
                vProp.Visible = true;
                vProp.Minimum = 0;
                // The range equals the overhang. For example, a right-most edge at 900 in a
                // 600-pixel-wide control gives Maximum 300, with fixed steps of 10 and 1 pixels.
                vProp.Maximum = nodesRightMargin - Width;
                vProp.LargeChange = 10;
                vProp.SmallChange = 1;
            }
            else
            {
                vProp.Minimum = 0;
                vProp.Maximum = 0;
                vProp.Visible = false;
            }

            // Pulls an existing horizontal offset back inside the new range when content got
            // narrower, so the view does not stay scrolled into empty space.
            if (HorizontallOffset > vProp.Maximum)
                HorizontallOffset = vProp.Maximum;

            ChangeScrollProperties(hScroll, vProp);
        }

        /// <summary>
        /// Gets or sets number of pixels that tree control is scrolled horizontally
        /// </summary>
        public int HorizontallOffset
        {
            get
            {
                return horizontalOffset;
            }
            set
            {
                horizontalOffset = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns maximum node's x location from root of all nodes
        /// </summary>
        /// <returns></returns>
        public int GetRightMaxNodeMargin()
        {
            // The walk starts from the hidden root, whose location is (0,0) and whose width is 0.
            // The result is therefore at least 0, and it covers every node shown through expanded
            // parents.
            return getRightMaxNodeMargin(root, 0);
        }

        int getRightMaxNodeMargin(ImagesFolderNode node, int maxValue)
        {
            Point location = node.Location;

            // A node's right edge is its X plus its unscaled Width (preview height, title and one
            // indent).
            if (location.X + node.Width > maxValue)
                maxValue = node.Location.X + node.Width;

            // Collapsed subtrees are not drawn, so their nodes are left out of the width.
            if (!node.Collapsed || node.IsRoot)
            {
                foreach (ImagesFolderNode n in node.SubFolders)
                {
                    maxValue = getRightMaxNodeMargin(n, maxValue);
                }
            }

            return maxValue;
        }

        #endregion

        #region Overrides & Events

        #region Event handling

        /// <summary>
        /// Mouse down event - handles selection types
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus lets keyboard navigation follow a click, and clearing focusedNode makes
            // OnKeyDown reseed it from the clicked node.
            this.Focus();

            focusedNode = null;

            // Converts the pointer to tree coordinates by subtracting the negative offset. For
            // example, client Y 50 at offset -300 is tree Y 350. X is not converted, because row
            // hit-testing compares Y only.
            Point mouseCoordinates = new Point(e.X, e.Y - VerticalOffset);

            LastMouseLocation = mouseCoordinates;
            LastMouseLocationUnchanged = e.Location;

            ImagesFolderNode node = root.Search(mouseCoordinates);

            if (node != null)
            {
                // IsMouseOnArrow also toggles the node's Collapsed state when the press is on its
                // arrow. Selection handling and the context menu run only when the press missed
                // the arrow.
                preventingStartDrag = !node.IsMouseOnArrow(e);
                // Arms a possible drag; OnMouseMove starts it once the pointer travels dragSize
                // from here.
                startingDrag = true;

                if (preventingStartDrag)
                {
                    // A press on an unselected node changes the selection at once. A press on a
                    // node already selected is left to OnMouseUp, so dragging a multi-selection
                    // does not shrink it first.
                    if (!Selection.Contains(node))
                    {
                        switch (SelectionType)
                        {
                            // Plain click replaces the selection and moves the range anchor to
                            // this node.
                            case SelectionTypes.Single:
                                EditableSelection.Clear();
                                node.Select();
                                lastSelectedNode = node;
                                break;
                            // Shift selects the span from the anchor to this node after clearing,
                            // while Ctrl+Shift adds the span to the existing selection. The anchor
                            // is not moved, so later shift-clicks still span from it.
                            case SelectionTypes.Range:
                            case SelectionTypes.MultipleRange:
                                // on the shift, ctrl + shift ranged selection
                                if (root.SubFolders.Count > 0)
                                {
                                    // Without a previous click the first top-level folder serves
                                    // as the anchor.
                                    if (lastSelectedNode == null)
                                        lastSelectedNode = root.SubFolders[0];

                                    if (lastSelectedNode != node)
                                    {
                                        if (SelectionType == SelectionTypes.Range)
                                            EditableSelection.Clear();

                                        RangeSelect(lastSelectedNode, node);
                                    }
                                }
                                break;
                            // Ctrl adds the node and makes it the new anchor.
                            case SelectionTypes.Multiple:
                                node.Select();
                                lastSelectedNode = node;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Ctrl on an already selected node removes it from the selection.
                        if (SelectionType == SelectionTypes.Multiple)
                        {
                            if (node.IsSelected)
                                node.Deselect();
                            else
                            {
                                node.Select();
                                lastSelectedNode = node;
                            }
                        }
                    }
                }

                // Raised for every hit on a node, whether or not the press was on the arrow.
                OnImagesFolderNodeMouseDown(this, new ImagesFolderNodeEventArgs(node, e));
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Mouse up event - clears selection except for clicked path
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Same conversion as in OnMouseDown: adding the negated offset subtracts the negative
            // scroll offset.
            Point mouseCoordinates = new Point(e.X, e.Y + -1 * VerticalOffset);

            ImagesFolderNode node = root.Search(mouseCoordinates);

            if (node != null)
            {
                if (preventingStartDrag)
                {
                    // A plain left release on a node that was already selected reduces the
                    // selection to that node. This runs only on release, so a drag started from
                    // the selection carries all selected nodes.
                    if (Selection.Contains(node) && e.Button == System.Windows.Forms.MouseButtons.Left && SelectionType == SelectionTypes.Single)
                    {
                        EditableSelection.Clear();
                        node.Select();
                        lastSelectedNode = node;
                    }
                    
                    // Right release raises ImagesFolderContextMenuShowing first. The menu opens at
                    // the pointer's screen position only if a menu is set and no handler cancelled
                    // it.
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        ImagesFolderContextEventArgs args = new ImagesFolderContextEventArgs(node, e.Location);
                        OnImagesFolderContextMenuShowing(this, args);

                        if (ImagesFolderContextMenu != null)
                        {
                            if (!args.Cancel)
                                ImagesFolderContextMenu.Show(PointToScreen(e.Location));
                        }
                    }
                }
                
                OnImagesFolderNodeMouseUp(this, new ImagesFolderNodeEventArgs(node, e));
            }

            // Disarms the drag and restores the default, so the next press starts from a clean
            // state.
            startingDrag = false;
            preventingStartDrag = true;

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Mouse move event - handles selection dropping
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point mouseCoordinates = new Point(e.X, e.Y + -1 * VerticalOffset);

            if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A drag needs a held button, an armed press and a non-empty selection. Clearing
                // startingDrag ensures at most one DoDragDrop per press.
                if (startingDrag && selection.Count > 0)
                {
                    Point currentMouseLocationUnchanged = e.Location;

                    // The threshold is compared in client coordinates, so scrolling during the
                    // press does not count as movement. With dragSize 2x2, a move of 2 pixels on
                    // either axis starts the drag.
                    if (Math.Abs(currentMouseLocationUnchanged.X - LastMouseLocationUnchanged.X) >= dragSize.Width || Math.Abs(e.Location.Y - LastMouseLocationUnchanged.Y) >= dragSize.Height)
                    {
                        startingDrag = false;

                        ImagesFolderNode node = root.Search(LastMouseLocation);

                        SelectionDropEventArgs args = new SelectionDropEventArgs(selection, e);

                        // The live selection list travels as the drag data. DoDragDrop returns
                        // after the drop finishes, and only a Link result raises SelectionDropped
                        // and then clears the selection.
                        if (DoDragDrop(args, DragDropEffects.Link) == DragDropEffects.Link)
                        {
                            OnSelectionDropped(this, args);

                            EditableSelection.Clear();
                            Invalidate();
                        }
                    }
                }
            }
            
            // Hover is resolved for every move, with or without buttons held.
            ImagesFolderNode overed = root.Search(mouseCoordinates);

            if (overed != null)
            {
                Cursor = CustomCursors.Hand;

                // The hover event and repaint happen only when the pointer enters a different
                // node, not on every move within the same row.
                if (HoverNode != overed)
                {
                    hoveredNode = overed;
                    Invalidate();
                    OnImagesFolderNodeMouseMove(this, new ImagesFolderNodeEventArgs(overed, e));
                }

                // on arrow hover...
                overed.IsMouseOnArrowHover(e);
            }
            else if (HoverNode != null)
            {
                // Leaving all rows restores the default cursor once; later moves over empty space
                // skip this branch because HoverNode is already null.
                Cursor = CustomCursors.Default;
                hoveredNode = null;
                Invalidate();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Mouse click event
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            Point mouseCoordinates = new Point(e.X, e.Y - VerticalOffset);
            ImagesFolderNode node = null;

            node = root.Search(mouseCoordinates);

            if (node != null)
            {
                // Click events come only for hits on a row, but the control is invalidated either
                // way so selection changes made on press and release get painted.
                OnImagesFolderNodeMouseClick(this, new ImagesFolderNodeEventArgs(node, e));
            }

            Invalidate();

            base.OnMouseClick(e);
        }

        /// <summary>
        /// Mouse double click event
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            Point mouseCoordinates = new Point(e.X, e.Y + -1 * VerticalOffset);

            ImagesFolderNode node = root.Search(mouseCoordinates);

            if (node != null)
            {
                ImagesFolderDoubleClickNodeEventArgs args;
                args = new ImagesFolderDoubleClickNodeEventArgs(node, e);
                // Handlers can set CancelCollapse to keep the double click from toggling the node.
                OnImagesFolderNodeMouseDoubleClick(this, args);

                // MouseDown toggles only for the left button, so a right double click never
                // expands or collapses.
                if (!args.CancelCollapse)
                    node.MouseDown(e);
            }

            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Mouse leave event
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears the hover highlight when the pointer leaves the control, since no further
            // move events arrive.
            hoveredNode = null;
            Invalidate();

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Mouse wheel event
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only the wheel direction counts, not the size of the delta. Each event scrolls five
            // rows; for example, FolderHeight 100 gives 500 pixels. A negative delta (wheel turned
            // toward the user) scrolls down.
            int steps = (e.Delta < 0) ? 1 : -1;
            ScrollVertical(steps * FolderHeight * 5);

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Key down event - handles keyboard navigation, selection and shortcuts
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // focusedNode is null after any mouse press or search, so keyboard navigation restarts
            // at the last clicked or found node. It also resets the shift-range anchor there. With
            // nothing ever selected, only the Ctrl shortcuts below apply.
            if (focusedNode == null)
                focusedNode = rangeAnchorNode = lastSelectedNode;

            if (focusedNode != null)
            {
                switch (SelectionType)
                {
                    // Without modifiers the arrows move the selection itself and the range anchor
                    // follows the focus. lastSelectedNode is not updated by these moves.
                    case SelectionTypes.Single:
                        switch (e.KeyCode)
                        {
                            case Keys.Down:
                                ImagesFolderNode nextNode = focusedNode.GetNext();
                                if (nextNode != null)
                                {
                                    EditableSelection.Clear();
                                    nextNode.Select();
                                    focusedNode = nextNode;

                                    if (!nextNode.IsCompletelyVisible)
                                        ScrollToNode(nextNode);
                                }
                                break;
                            case Keys.Up:
                                ImagesFolderNode prevNode = focusedNode.GetPrevious();
                                if (prevNode != null)
                                {
                                    EditableSelection.Clear();
                                    prevNode.Select();
                                    focusedNode = prevNode;

                                    if (!prevNode.IsCompletelyVisible)
                                        ScrollToNode(prevNode);
                                }
                                break;
                            case Keys.Right:
                                break;
                        }
                        rangeAnchorNode = focusedNode;
                        break;
                    // With Ctrl the arrows move only the dotted focus frame and leave the
                    // selection alone; Space toggles the focused node. The Invalidate afterwards
                    // redraws the moved frame.
                    case SelectionTypes.Multiple:
                        switch (e.KeyCode)
                        {
                            case Keys.Down:
                                ImagesFolderNode nextNode = focusedNode.GetNext();
                                if (nextNode != null)
                                {
                                    focusedNode = nextNode;

                                    if (!nextNode.IsCompletelyVisible)
                                        ScrollToNode(nextNode);
                                }
                                break;
                            case Keys.Up:
                                ImagesFolderNode prevNode = focusedNode.GetPrevious();
                                if (prevNode != null)
                                {
                                    focusedNode = prevNode;

                                    if (!prevNode.IsCompletelyVisible) 
                                        ScrollToNode(prevNode);
                                }
                                break;
                            case Keys.Space:
                                if (focusedNode.IsSelected)
                                    focusedNode.Deselect();
                                else
                                    focusedNode.Select();
                                break;
                            case Keys.Right:
                                break;
                        }
                        Invalidate();
                        rangeAnchorNode = focusedNode;
                        break;
                    // With Shift the anchor stays put and the selection is rebuilt from the anchor
                    // to the new focus on every press. For example, anchor on row 2 and two
                    // Shift+Down presses select rows 2 to 4.
                    case SelectionTypes.Range:
                        if (rangeAnchorNode == null && root.SubFolders.Count > 0)
                            rangeAnchorNode = root.SubFolders[0];

                        switch (e.KeyCode)
                        {
                            case Keys.Down:
                                EditableSelection.Clear();
                                ImagesFolderNode nextNode = focusedNode.GetNext();
                                if (nextNode != null)
                                {
                                    focusedNode = nextNode;

                                    if (!nextNode.IsCompletelyVisible)
                                        ScrollToNode(nextNode);
                                }
                                RangeSelect(rangeAnchorNode, focusedNode);
                                break;
                            case Keys.Up:
                                EditableSelection.Clear();
                                ImagesFolderNode prevNode = focusedNode.GetPrevious();
                                if (prevNode != null)
                                {
                                    focusedNode = prevNode;

                                    if (!prevNode.IsCompletelyVisible)
                                        ScrollToNode(prevNode);
                                }
                                RangeSelect(rangeAnchorNode, focusedNode);
                                break;
                        }
                        break;
                }

                // Right and Left expand and collapse the focused node in every selection mode.
                // Expanding lists its subdirectories synchronously through PostBuild before the
                // layout refresh.
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        focusedNode.Collapsed = false;

                        break;
                    case Keys.Left:
                        focusedNode.Collapsed = true;
                        break;
                }
            }

            // Requires exactly Ctrl, so Ctrl+Shift+A does not select all.
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.A:
                        SelectAll();
                        break;
                    case Keys.D:
                        DeselectAll();
                        break;
                    case Keys.F:
                        searchField.Visible = true;
                        searchFieldTextBox.Focus();
                        break;
                }
            }

            base.OnKeyDown(e);
        }
        
        /// <summary>
        /// Key press event - opens the search field with the typed character
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Any printable character (code 32 or above) typed without Ctrl opens the search bar
            // with that character as the text. Setting Text fires TextChanged, so the incremental
            // search runs at once. The caret is placed after the character so typing continues
            // naturally.
            if (Control.ModifierKeys != Keys.Control && e.KeyChar >= 32)
            {
                searchField.Visible = true;
                searchFieldTextBox.Focus();
                searchFieldTextBox.Text = Convert.ToChar(e.KeyChar).ToString();
                searchFieldTextBox.SelectionStart = 1;
            }
        }

        /// <summary>
        /// Claiming every key as input delivers arrows, Tab and Escape to OnKeyDown instead of
        /// letting the form use them to move focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        void RangeSelect(ImagesFolderNode firstNode, ImagesFolderNode lastNode)
        {
            // Orders the endpoints by tree Y so the walk can always go forward with GetNext.
            if (firstNode.Location.Y > lastNode.Location.Y)
            {
                ImagesFolderNode temp = lastNode;
                lastNode = firstNode;
                firstNode = temp;
            }

            // Selects both endpoints and every node between them in display order; nothing is
            // deselected, so callers clear first when they want a fresh range. If lastNode is not
            // on the forward chain, the walk runs until GetNext returns null.
            for (ImagesFolderNode node = firstNode; node != lastNode; node = node.GetNext())
            {
                if (node == null)
                    break;

                node.Select();
            }

            lastNode.Select();
        }

        /// <summary>
        /// Selects all nodes
        /// </summary>
        public void SelectAll()
        {
            // Selects recursively through every built node, including those under collapsed
            // folders.
            if (root != null)
                root.Select(true);
        }

        /// <summary>
        /// Deselects all nodes
        /// </summary>
        public void DeselectAll()
        {
            if (root != null)
                root.Deselect(true);
        }

        /// <summary>
        /// Size change event - updates control's data
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Both scroll ranges depend on the control's size, so they are recomputed before the
            // base class raises Resize.
            SetVerticalScroll();
            SetHorizontalScroll();

            base.OnResize(e);
        }

        /// <summary>
        /// Handles control's graphics outprint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The hidden root draws nothing itself and only recurses into its visible children.
            base.OnPaint(e);

            // draw folders
            root.Draw(e);
        }

        /// <summary>
        /// Hides Control.Invalidate rather than overriding it, so only calls made through this
        /// class's type are filtered. While the scroll animation runs, requests are dropped because
        /// every timer tick repaints anyway.
        /// </summary>
        public new void Invalidate()
        {
            if (!effectTimer.Enabled)
                base.Invalidate();
        }

        public event ImagesFolderContextMenuShowHandler ImagesFolderContextMenuShowing;

        /// <summary>
        /// Raises the event synchronously; handlers may set Cancel on the args to stop the menu
        /// from opening.
        /// </summary>
        private void OnImagesFolderContextMenuShowing(object sender, ImagesFolderContextEventArgs e)
        {
            if (ImagesFolderContextMenuShowing != null)
            {
                ImagesFolderContextMenuShowing(sender, e);
            }
        }

        /// <summary>
        /// Occurs on image folders tree mouse down on node
        /// </summary>
        public event ImagesFolderNodeHandler ImageFolderNodeMouseDown;

        void OnImagesFolderNodeMouseDown(object sender, ImagesFolderNodeEventArgs e)
        {
            if (ImageFolderNodeMouseDown != null)
            {
                ImageFolderNodeMouseDown(sender, e);
            }
        }

        /// <summary>
        /// Occurs on image folders tree mouse up on node
        /// </summary>
        public event ImagesFolderNodeHandler ImageFolderNodeMouseUp;

        void OnImagesFolderNodeMouseUp(object sender, ImagesFolderNodeEventArgs e)
        {
            if (ImageFolderNodeMouseUp != null)
            {
                ImageFolderNodeMouseUp(sender, e);
            }
        }

        /// <summary>
        /// Occurs on image folders tree mouse move on node
        /// </summary>
        public event ImagesFolderNodeHandler ImageFolderNodeMouseMove;

        void OnImagesFolderNodeMouseMove(object sender, ImagesFolderNodeEventArgs e)
        {
            if (ImageFolderNodeMouseMove != null)
            {
                ImageFolderNodeMouseMove(sender, e);
            }
        }

        /// <summary>
        /// Occurs on image folders tree mouse click on node
        /// </summary>
        public event ImagesFolderNodeHandler ImageFolderNodeMouseClick;

        void OnImagesFolderNodeMouseClick(object sender, ImagesFolderNodeEventArgs e)
        {
            if (ImageFolderNodeMouseClick != null)
            {
                ImageFolderNodeMouseClick(sender, e);
            }
        }

        /// <summary>
        /// Occurs on image folders tree mouse double click on node
        /// </summary>
        public event ImagesFolderDoubleClickNodeHandler ImageFolderNodeMouseDoubleClick;

        void OnImagesFolderNodeMouseDoubleClick(object sender, ImagesFolderDoubleClickNodeEventArgs e)
        {
            if (ImageFolderNodeMouseDoubleClick != null)
            {
                ImageFolderNodeMouseDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Occurs on button drag and drop and contains information about dragged nodes (which should have workspace views registered)
        /// </summary>
        public event SelectionDroppedHandler SelectionDropped;

        void OnSelectionDropped(object sender, SelectionDropEventArgs e)
        {
            if (SelectionDropped != null)
                SelectionDropped(sender, e);
        }

        #endregion

        /// <summary>
        /// Fires at the control's dispose and destroying event
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Order matters: the queue is aborted before the nodes are disposed, so no queued
            // preview or subfolder work touches a disposed node. Later nodes become unreachable
            // once the root is disposed.
            if (disposing)
            {
                // abort thread
                if (QueueManager != null)
                {
                    QueueManager.Abort();
                    QueueManager = null;
                }

                // dispose the root - which will dispose all children
                Memory.DisposeObject(root);

                // clear searchPatterns
                searchPatterns = null;

                // release node references
                hoveredNode = null;
                lastSelectedNode = null;
                focusedNode = null;

                // dispose style preferences
                Memory.DisposeObject(stylePreferences);

                if (components != null)
                    components.Dispose();

                // The animation timer is disposed last among owned objects. After this, this
                // class's Invalidate must not be called, because it reads the timer's Enabled
                // state.
                Memory.DisposeObject(effectTimer);

                // dispose selection
                selection = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty tree view. LoadState must be called before folders are added.
        /// </summary>
        public ImageFoldersTreeView()
        {
            // Control styles are applied before any child control is created.
            ControlInitialization();

            root = new ImagesFolderNode(this);
            selection = new ImagesFolderNodeSelectionList();
            loadingSubfoldersSuspendTime = 1000;
            // The queue must exist before the first paint, because Draw enqueues preview builds on
            // it.
            QueueManager = new ThreadQueueManager(1);

            stylePreferences = new StylePreferencesStructure(this);
            // Styles are matched once here with the initial scale. Later changes to ScaleFactor
            // call it again, while NodeHeight and VerticalSpacing setters do not, so set those
            // before ScaleFactor.
            stylePreferences.MatchStyles();

            vScroll = new System.Windows.Forms.VScrollBar();
            hScroll = new System.Windows.Forms.HScrollBar();
            // Creates effectTimer. It has to exist before anything calls this class's Invalidate,
            // which reads effectTimer.Enabled.
            SetUpScroll();

            searchField = new SimplePanel();
            searchFieldLabel = new Label();
            searchFieldTextBox = new TextBox();
            searchDownButton = new Button();
            searchUpButton = new Button();
            closeSearchUIButton = new IconButton();
            InitializeSearchField();
        }
        
        private void ControlInitialization()
        {
            // AllPaintingInWmPaint with OptimizedDoubleBuffer makes each repaint draw the whole
            // tree off-screen in OnPaint. ResizeRedraw repaints on every size change, and
            // Selectable lets the control take focus for keyboard navigation.
            SetStyle(ControlStyles.ResizeRedraw
                | ControlStyles.Selectable
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);

            components = new System.ComponentModel.Container();

        }

        #endregion

        #region State saving

        /// <summary>
        /// Gets an array of URLs of all currently uncollapsed nodes's info.FullName (only real directories shown) which can be serialized and saved
        /// </summary>
        /// <returns>arrayOfPaths</returns>
        public string[] GetCurrentTreeState()
        {
            // Depth-first order from top to bottom; the returned array is a copy that callers can
            // store or serialize independently.
            List<string> original = new List<string>();

            getUncollapsedChildren(root, ref original);

            string[] array = new string[original.Count];

            original.CopyTo(array);

            return array;
        }

        void getUncollapsedChildren(ImagesFolderNode node, ref List<string> array)
        {
            // && binds tighter than ||, so the test is (has built children and is expanded) or is
            // the root. The root is walked but never added, and collapsed subtrees are not
            // entered, so a path inside a collapsed parent is not saved.
            if (node.IsHavingChildren && !node.Collapsed || node.IsRoot)
            {
                if (!node.IsRoot)
                    array.Add(node.Info.FullName);

                foreach (ImagesFolderNode imagesFolderNode in node.SubFolders)
                {
                    getUncollapsedChildren(imagesFolderNode, ref array);
                }
            }
        }

        /// <summary>
        /// Sets states of folders by their info.FullName (which should be saved before and have similar tree structure)
        /// </summary>
        public void SetCurrentTreeState(string[] state)
        {
            // Nothing is restored when the tree has no folders yet, or when no state was saved.
            if (state == null || root.SubFolders.Count == 0)
                return;

            List<string> arrayList = new List<string>();

            arrayList.InsertRange(0, state);

            // The walk follows display order. Expanding a node builds its children at once and the
            // following GetNext enters them, so nested saved paths are restored in one pass. For
            // example, saved ["C:\\A", "C:\\A\\B"] expands A, reaches B among A's new children,
            // and expands B.
            for (ImagesFolderNode node = root.SubFolders[0]; node != null; node = node.GetNext())
            {
                // List.Contains is a linear, exact-string lookup, so the cost grows with saved
                // paths times visited nodes.
                if (arrayList.Contains(node.Info.FullName))
                    node.Collapsed = false;
            }
        }

        /// <summary>
        /// Collapses all nodes in the tree
        /// </summary>
        public void CollapseAll()
        {
            // The flag makes every RefreshLayout triggered by the Collapsed changes return early;
            // one layout follows at the end.
            isCollapsing = true;

            collapseSubFolders(root);

            isCollapsing = false;

            RefreshLayout();
        }

        void collapseSubFolders(ImagesFolderNode node)
        {
            // Children are collapsed before their parent. Only expanded subtrees are entered, but
            // each node visited still passes through the Collapsed setter, whose PostBuild lists
            // subdirectories for any node not yet built.
            if (!node.Collapsed || node.IsRoot)
            {
                foreach (ImagesFolderNode item in node.SubFolders)
                {
                    collapseSubFolders(item);
                }
            }

            if (!node.IsRoot)
                node.Collapsed = true;
        }

        /// <summary>
        /// Expands all nodes in the tree
        /// </summary>
        public void ExpandAll()
        {
            // Uses the same flag as CollapseAll to suppress per-node layout.
            isCollapsing = true;

            expandSubFolders(root);

            isCollapsing = false;

            RefreshLayout();
        }

        void expandSubFolders(ImagesFolderNode node)
        {
            // Expanding runs PostBuild before the loop below, so children created just now are
            // visited too. The entire directory tree below every top-level folder is therefore
            // listed and built.
            if (!node.IsRoot)
                node.Collapsed = false;

            foreach (ImagesFolderNode item in node.SubFolders)
            {
                expandSubFolders(item);
            }
        }

        public void SaveState(string targetFile)
        {
            // Writes nothing when no cache exists yet, which is the case before LoadState.
            if (cachedFolders != null)
            {
                cachedFolders.SaveState(targetFile);
            }
        }

        public void LoadState(string sourceFile)
        {
            try
            {
                // Patterns come from the file on success, not from the SearchPatterns property.
                cachedFolders = CachedFolders.LoadState(sourceFile);
            }
            catch
            {
                // Any failure, such as a missing file or malformed XML, falls back to an empty
                // cache with the current SearchPatterns. SearchPatterns should therefore be set
                // before LoadState.
                cachedFolders = new CachedFolders(SearchPatterns);
            }
        }

        #region CachedFolders class

        /// <summary>
        /// Maps a folder's full path to its cached picture data. One shared pattern array is given
        /// to every entry, because entries do not write patterns of their own.
        /// </summary>
        public sealed class CachedFolders : IXmlSerializable
        {
            /// <summary>
            /// Keys are DirectoryInfo.FullName strings compared with the default ordinal comparer,
            /// so the same folder spelled with different case gets separate entries.
            /// </summary>
            Dictionary<string, CachedFolderData> data = new Dictionary<string, CachedFolderData>();
            string[] searchPatterns;

            /// <summary>
            /// Parameterless constructor needed by XmlSerializer; ReadXml then fills the fields.
            /// </summary>
            public CachedFolders()
            {
            }

            public CachedFolders(string[] searchPatterns)
            {
                this.searchPatterns = searchPatterns;
            }

            /// <summary>
            /// Retrieves cached data of a folder, creating it when missing
            /// </summary>
            /// <param name="name">Folder directory path</param>
            /// <returns>Data</returns>
            public CachedFolderData GetFolderData(string name)
            {
                // A known folder is revalidated against its timestamp on every lookup, which
                // happens each time a node's Info is set. A new folder is scanned once in the
                // CachedFolderData constructor and kept for later calls.
                if (data.ContainsKey(name))
                {
                    data[name].ValidatePictures();
                    return data[name];
                }

                CachedFolderData newData = new CachedFolderData(name, searchPatterns);
                
                data.Add(name, newData);

                return newData;
            }

            /// <summary>
            /// Removes data associated with folder from 
            /// </summary>
            /// <param name="name">Folder directory path</param>
            public void RemoveFolderData(string name)
            {
                // Removing a path that is not cached does nothing.
                if (data.ContainsKey(name))
                    data.Remove(name);
            }

            /// <summary>
            /// Clears dictionary of data
            /// </summary>
            public void ClearData()
            {
                data.Clear();
            }

            #region IXmlSerializable Members

            /// <summary>
            /// Returning null is the usual answer for IXmlSerializable types that describe their
            /// own format.
            /// </summary>
            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// The order must mirror WriteXml: pattern count attribute, pattern elements, then Data
            /// with one entry per folder. The root element is entered first, then
            /// SearchPatterns.
            /// </summary>
            public void ReadXml(XmlReader reader)
            {
                reader.ReadStartElement(); //CachedFolders
                reader.MoveToContent();

                // The count attribute sizes the pattern array. A missing or non-numeric value
                // throws, which ends up in the fallback of ImageFoldersTreeView.LoadState.
                int count = int.Parse(reader.GetAttribute(Strings._000155));
                searchPatterns = new string[count];
                // Must be read before ReadStartElement, which moves the reader past the element.
                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement(); //SearchPatterns

                for (int i = 0; i < count; i++)
                {
                    searchPatterns[i] = reader.ReadElementString();
                }

                // With zero patterns, SearchPatterns was written as an empty element, which has
                // no end tag to read.
                if (!isEmpty)
                    reader.ReadEndElement(); //SearchPatterns

                // MoveToContent skips whitespace between elements, so the empty check applies to
                // the Data element and not to a text node.
                reader.MoveToContent();
                isEmpty = reader.IsEmptyElement;
                // The element-name overload throws if the next element has a different name.
                reader.ReadStartElement(Strings._000160); //Data

                XmlSerializer data_serlzr = new XmlSerializer(typeof(CachedFolderData));

                // Reads entries until the end tag of Data. An empty Data element has no children
                // and no end tag, so the loop is skipped.
                while (!isEmpty && reader.MoveToContent() != XmlNodeType.EndElement)
                {
                    CachedFolderData cachedData = data_serlzr.Deserialize(reader) as CachedFolderData;
                    // Every entry shares the single pattern array read above, so later rescans use
                    // the saved patterns.
                    cachedData.searchPatterns = searchPatterns;
                    // A path appearing twice in the file makes Dictionary.Add throw, which aborts
                    // the whole load.
                    data.Add(cachedData.name, cachedData);
                }

                if (!isEmpty)
                    reader.ReadEndElement(); //Data

                reader.ReadEndElement(); //CachedFolders
            }

            public void WriteXml(XmlWriter writer)
            {
                // XmlSerializer writes the outer element itself; this method writes only the
                // content, in the order ReadXml expects.
                XmlSerializer data_serlzr = new XmlSerializer(typeof(CachedFolderData));

                writer.WriteStartElement(Strings._000159); //SearchPatterns
                // A null pattern array is written as a count of 0, so after a reload it comes back
                // as an empty array, not null.
                writer.WriteAttributeString(Strings._000155, (searchPatterns == null ? 0 : searchPatterns.Length).ToString());
                if (searchPatterns != null)
                {
                    foreach (string searchPattern in searchPatterns)
                    {
                        writer.WriteElementString(Strings._000157, searchPattern); //SearchPattern
                    }
                }
                writer.WriteEndElement();//SearchPatterns

                // Each entry is written by its own serializer in dictionary enumeration order;
                // ReadXml does not depend on that order.
                writer.WriteStartElement(Strings._000160); //Data

                System.Collections.IDictionaryEnumerator enumerator1 = (System.Collections.IDictionaryEnumerator)data.GetEnumerator();
                enumerator1.Reset();
                while (enumerator1.MoveNext())
                {
                    data_serlzr.Serialize(writer, enumerator1.Value); //FolderData
                }

                writer.WriteEndElement(); //Data
            }

            #endregion

            /// <summary>
            /// Serializes an object beeing saved
            /// </summary>
            /// <param name="targetFile">Path to the destination file to save into</param>
            public void SaveState(string targetFile)
            {
                // File.Create replaces any existing file. An exception from serialization still
                // closes the stream in the finally block and then propagates to the caller.
                System.Xml.Serialization.XmlSerializer serializer = null;
                FileStream fs = null;

                try
                {
                    // create a new xml serializer for our class type:
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(CachedFolders));

                    // serialize our file to the destination path
                    fs = File.Create(targetFile);

                    // Serialize the array to the file:
                    serializer.Serialize(fs, this);

                    // deref
                    serializer = null;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }
            }

            /// <summary>
            /// Loads and returns the current tree state from a previously saved file
            /// </summary>
            /// <param name="filename">Path to the previously saved file</param>
            /// <returns>CachedFolders associated with the serialized file</returns>
            public static CachedFolders LoadState(string filename)
            {
                // FileMode.Open throws when the file does not exist; the exception leaves this
                // method, and ImageFoldersTreeView.LoadState turns it into an empty cache.
                System.Xml.Serialization.XmlSerializer serializer = null;
                CachedFolders folders = null;
                FileStream fs = null;

                try
                {
                    // create a new xml serializer for our class type:
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(CachedFolders));

                    // open the file for reading
                    fs = File.Open(filename, FileMode.Open);

                    // With DTD processing prohibited and no resolver, a document containing a DTD
                    // fails to load, and no external resource is fetched while parsing.
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;

                    // call the serializer's deserialize method
                    using (XmlReader xmlReader = XmlReader.Create(fs, settings))
                        folders = serializer.Deserialize(xmlReader) as CachedFolders;

                    // deref
                    serializer = null;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                }

                return folders;
            }
        }

        #endregion

        #region CachedFolderData class

        /// <summary>
        /// Per-folder cache entry: the folder timestamp last seen, the number of files matching the
        /// patterns, and at most three of their paths for the preview.
        /// </summary>
        public sealed class CachedFolderData : IXmlSerializable
        {
            /// <summary>
            /// Starts as DateTime.MinValue, so the first ValidatePictures call scans the folder.
            /// </summary>
            DateTime lastWriteTime;
            /// <summary>
            /// Shared with the owning CachedFolders, not copied, so every entry scans with the same
            /// patterns.
            /// </summary>
            internal string[] searchPatterns;
            internal string name;
            internal int picturesCount;
            internal string[] pictures;

            /// <summary>
            /// Used by the XML serializer; ReadXml fills the fields.
            /// </summary>
            public CachedFolderData()
            {
            }

            /// <summary>
            /// Scans immediately, so a new entry always holds current counts when GetFolderData
            /// returns it.
            /// </summary>
            public CachedFolderData(string name, string[] searchPatterns)
            {
                this.searchPatterns = searchPatterns;
                this.name = name;

                ValidatePictures();
            }

            /// <summary>
            /// Rescans only when the folder's LastWriteTime differs from the stored one; a
            /// difference in either direction triggers it. An unchanged folder costs one timestamp
            /// read.
            /// </summary>
            internal void ValidatePictures()
            {
                DirectoryInfo currentFolder = new DirectoryInfo(name);

                // check to see if currentFolder had been modified since last time we read it
                if (currentFolder.LastWriteTime.CompareTo(lastWriteTime) != 0)
                {
                    // current read time changed, need to reread pictures
                    lastWriteTime = currentFolder.LastWriteTime;
                    // Only files directly inside the folder are counted; subfolders get their own
                    // entries when their nodes are created.
                    List<string> files = Files.ListFilesRaw(name, searchPatterns, SearchOption.TopDirectoryOnly);
                    picturesCount = files.Count;

                    if (picturesCount > 0)
                    {
                        // Keeps the first three paths in the order the list returned them. For
                        // example, 7 matching files give picturesCount 7 and three sample paths; 0
                        // files give null.
                        int length = Math.Min(3, picturesCount);
                        pictures = new string[length];

                        for (int i = 0; i < length; i++)
                        {
                            pictures[i] = files[i];
                        }
                    }
                    else
                    {
                        pictures = null;
                    }

                    files = null;
                }

                currentFolder = null;
            }

            #region IXmlSerializable Members

            public System.Xml.Schema.XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
                // Elements are read strictly in the order WriteXml wrote them: name, count, then
                // the timestamp as a binary long.
                reader.ReadStartElement(); //Folder
                name = reader.ReadElementString();
                picturesCount = int.Parse(reader.ReadElementString());
                // ToBinary and FromBinary keep the DateTime's Kind, so the comparison in
                // ValidatePictures matches for an unchanged folder.
                lastWriteTime = DateTime.FromBinary(long.Parse(reader.ReadElementString()));

                reader.MoveToContent();
                // The pictures element is optional on read; it is handled only when an element
                // with that name comes next.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == Strings._000156)
                    {
                        // The count attribute sizes the array before any child is read.
                        int pictureCount = int.Parse(reader.GetAttribute(Strings._000155));
                        pictures = new string[pictureCount];

                        reader.Read(); //Read initial fragment, current is still current element, we need to go next to read its contents

                        // A count of 0 means the pictures element had no children and no end tag,
                        // so after Read the reader already stands at the folder's end tag.
                        if (pictureCount > 0)
                        {
                            for (int i = 0; i < pictureCount; i++)
                            {
                                pictures[i] = reader.ReadElementString();
                            }
                            reader.ReadEndElement(); //Pictures
                        }

                        // Closes the folder element in both the empty and the filled case.
                        reader.ReadEndElement(); //Folder
                    }
                }
            }

            /// <summary>
            /// Writes only the inner elements; XmlSerializer adds the wrapping element, which
            /// ReadXml enters with its first ReadStartElement.
            /// </summary>
            public void WriteXml(XmlWriter writer)
            {
                writer.WriteElementString(Strings._000161, name);
                writer.WriteElementString(Strings._000155, picturesCount.ToString());
                writer.WriteElementString(Strings._000158, lastWriteTime.ToBinary().ToString());
                writer.WriteStartElement(Strings._000156);
                // The attribute holds the array length, or Strings._000162 when no sample paths
                // exist.
                writer.WriteAttributeString(Strings._000155, pictures == null ? Strings._000162 : pictures.Length.ToString());

                if (pictures != null)
                {
                    foreach (string picturePath in pictures)
                    {
                        writer.WriteElementString(Strings._000154, picturePath);
                    }
                }

                writer.WriteEndElement();
            }

            #endregion
        }

        #endregion

        #endregion

        public delegate void ImagesFolderContextMenuShowHandler(object sender, ImagesFolderContextEventArgs e);

        public delegate void ImagesFolderNodeHandler(object sender, ImagesFolderNodeEventArgs e);

        public delegate void ImagesFolderDoubleClickNodeHandler(object sender, ImagesFolderDoubleClickNodeEventArgs e);

        /// <summary>
        /// Handlers of ImageFolderNodeMouseDoubleClick set CancelCollapse to true to keep
        /// OnMouseDoubleClick from toggling the node.
        /// </summary>
        public class ImagesFolderDoubleClickNodeEventArgs : ImagesFolderNodeEventArgs
        {
            public bool CancelCollapse = false;

            public ImagesFolderDoubleClickNodeEventArgs(ImagesFolderNode node, MouseEventArgs mouseEventArgs)
                : base(node, mouseEventArgs)
            {
            }
        }

        public delegate void SelectionDroppedHandler(object sender, SelectionDropEventArgs e);

        /// <summary>
        /// Passed to ImagesFolderContextMenuShowing; OnMouseUp reads Cancel afterwards to decide
        /// whether ImagesFolderContextMenu opens.
        /// </summary>
        public class ImagesFolderContextEventArgs : ContextEventArgs
        {
            private ImagesFolderNode imagesFolderNode;

            public ImagesFolderContextEventArgs(ImagesFolderNode node, Point mouseLocation) : base(mouseLocation)
            {
                this.imagesFolderNode = node;
            }

            /// <summary>
            /// Gets a node which mouse is hovering when event is fired
            /// </summary>
            public ImagesFolderNode Node
            {
                get
                {
                    return imagesFolderNode;
                }
            }
        }

        /// <summary>
        /// One folder row. It owns its built child nodes, its preview bitmap and its
        /// subfolder-loading timer. Its Location is in tree coordinates, assigned by GetLocations,
        /// and it paints and hit-tests against the host's offsets. Previews and subfolders are
        /// loaded only once the row has been drawn inside the viewport, or when its Collapsed state
        /// is set.
        /// </summary>
        public class ImagesFolderNode : IDisposable
        {
            #region ImagesFolderNode types

            /// <summary>
            /// Used for the hidden root; a node without a parent reports IsRoot.
            /// </summary>
            public ImagesFolderNode(ImageFoldersTreeView host)
            {
                this.host = host;
            }

            /// <summary>
            /// Only nodes whose parent is the root add themselves here. Deeper nodes are added by
            /// PostBuild, which first decides whether the folder is worth showing.
            /// </summary>
            public ImagesFolderNode(ImageFoldersTreeView host, ImagesFolderNode parent) : this(host)
            {
                this.parent = parent;

                if (parent.IsRoot)
                    parent.AddFolder(this);
            }

            /// <summary>
            /// nowBuilded becomes true once GetLocations has given the node a location; Draw skips
            /// nodes that were never laid out. nowBuilding marks a preview job as queued, and build
            /// resets it when the node was off-screen.
            /// </summary>
            bool nowBuilded = false, nowBuilding = false;
            /// <summary>
            /// True while the one-shot subfolder timer is armed or its work is queued; reset when
            /// the timer fires for an invisible node so a later paint can arm it again.
            /// </summary>
            bool nowLoadingSubFolders = false;
            /// <summary>
            /// Selects which arrow image Draw uses; set by IsMouseOnArrowHover on every mouse move
            /// over the row.
            /// </summary>
            bool mouseOverArrow = false;
            System.Threading.Timer loadSubFoldersTimer;
            /// <summary>
            /// Entry shared with the host's CachedFolders. Nodes for the same path share one entry
            /// object.
            /// </summary>
            CachedFolderData cache;

            /// <summary>
            /// Unscaled width used for horizontal scrolling: preview height plus measured title
            /// plus one indent.
            /// </summary>
            int width;

            public int Width
            {
                get
                {
                    return width;
                }
            }
            
            List<ImagesFolderNode> subImagesFolders = new List<ImagesFolderNode>();

            public List<ImagesFolderNode> SubFolders
            {
                get
                {
                    return subImagesFolders;
                }
            }

            /// <summary>
            /// Counts only built child nodes, so it is false before PostBuild has run, even for a
            /// folder that has subdirectories.
            /// </summary>
            public bool IsHavingChildren
            {
                get
                {
                    if (SubFolders.Count > 0)
                        return true;
                    else
                        return false;
                }
            }

            bool isPreviewLoaded = false;

            public bool IsPreviewLoaded
            {
                get
                {
                    return isPreviewLoaded;
                }
            }

            public bool IsRoot
            {
                get
                {
                    if (Parent == null)
                        return true;
                    else
                        return false;
                }
            }

            /// <summary>
            /// Set after PostBuild finishes, even when listing the directory threw, and never reset
            /// except by RebuildFolder, so a failed listing is not retried.
            /// </summary>
            bool isSubFoldersBuilded = false;

            public bool IsSubFoldersBuilded
            {
                get
                {
                    return isSubFoldersBuilded;
                }
            }

            /// <summary>
            /// True only while PostBuild runs its loop; the Collapsed setter ignores changes during
            /// that time.
            /// </summary>
            bool isProcessingSubFolders = false;

            public bool IsProcessingSubFolders
            {
                get
                {
                    return isProcessingSubFolders;
                }
            }

            /// <summary>
            /// Nodes start collapsed, so a new tree shows only top-level folders.
            /// </summary>
            bool collapsed = true;

            public bool Collapsed
            {
                get
                {
                    return collapsed;
                }
                // Setting either value first builds the children once through PostBuild, so an
                // expanded node always has its subfolders listed. The root must never be assigned,
                // because PostBuild reads Parent.SubFolders. Each accepted change triggers a
                // relayout, unless the host has suppressed it.
                set
                {
                    PostBuild(Info, this);

                    if (!isProcessingSubFolders)
                    {
                        collapsed = value;
                        Host.RefreshLayout();
                    }
                }
            }

            ImageFoldersTreeView host;

            public ImageFoldersTreeView Host
            {
                get
                {
                    return host;
                }
            }

            Point location = new Point();

            public Point Location
            {
                get
                {
                    return location;
                }
            }
            DirectoryInfo info;

            public DirectoryInfo Info
            {
                get
                {
                    return info;
                }
                // The cache lookup may scan the folder on disk. isPreviewLoaded is reset, and the
                // title is measured again, which also updates the host's horizontal scroll. The
                // host's cache has to exist, which LoadState guarantees.
                set
                {
                    info = value;

                    cache = host.FolderCache.GetFolderData(value.FullName);

                    isPreviewLoaded = false;

                    RegisterTitleWidth();
                }
            }

            Bitmap previewImage;

            public Bitmap FolderPreviewImage
            {
                get
                {
                    return previewImage;
                }
            }

            ImagesFolderNode parent;

            public ImagesFolderNode Parent
            {
                get
                {
                    return parent;
                }
            }

            #region Helpers  

            /// <summary>
            /// True when any part of the row is inside the viewport. For example, with offset -300,
            /// Height 400 and FolderHeight 100, rows with Y from 200 to 700 count as visible.
            /// </summary>
            public bool IsVisible
            {
                get
                {
                    if (Location.Y + Host.FolderHeight >= -Host.VerticalOffset && Location.Y <= -Host.VerticalOffset + Host.Height)
                        return true;
                    else
                        return false;
                }
            }

            /// <summary>
            /// True only when the whole row fits. With the same numbers as IsVisible (offset -300,
            /// Height 400, FolderHeight 100), Y must be between 300 and 600.
            /// </summary>
            public bool IsCompletelyVisible
            {
                get
                {
                    if (Location.Y >= -Host.VerticalOffset && Location.Y + Host.FolderHeight <= -Host.VerticalOffset + Host.Height)
                        return true;
                    else
                        return false;
                }
            }

            #region Selection Helpers

            public bool IsSelected
            {
                get
                {
                    // A linear search of the selection list; it is called for every drawn row.
                    if (Host.Selection.Contains(this))
                        return true;
                    else
                        return false;
                }
            }

            #endregion

            #endregion

            /// <summary>
            /// The root has no Info, so this must not be read on it; Search checks IsRoot before
            /// reading Title.
            /// </summary>
            public string Title
            {
                get
                {
                    return Info.Name;
                }
            }

            #region Node indexes

            /// <summary>
            /// Gets index of this node among its parent's subfolders (0 for root)
            /// </summary>
            public int Index
            {
                // Linear IndexOf on the parent's list; a node removed from its parent gets -1.
                get
                {
                    if (IsRoot)
                        return 0;
                    else
                        return Parent.IndexOfFolder(this);
                }
            }

            /// <summary>
            /// Gets sum of indexes of this node and all its parents (0 for root folder)
            /// </summary>
            public int TotalIndex
            {
                // Sums sibling positions up the chain rather than counting rows. For example, the
                // third child (2) of the second top-level folder (1) gives 3, the same as the
                // fourth top-level folder.
                get
                {
                    if (IsRoot)
                        return 0;
                    else
                        return Index + Parent.TotalIndex;
                }
            }

            public int PicturesCount
            {
                get
                {
                    // Nodes whose Info was never set, such as the root, report 0.
                    if (cache == null)
                        return 0;
                    else
                        return cache.picturesCount;
                }
            }

            #endregion

            /// <summary>
            /// Gives the node the host's mutating selection view, which is reachable only inside
            /// ImageFoldersTreeView.
            /// </summary>
            ISelectable Selection
            {
                get
                {
                    return Host.Selection;
                }
            }

            /// <summary>
            /// Runs on the queue's thread. A row scrolled away before its turn resets nowBuilding,
            /// so the next paint that shows it queues the job again.
            /// </summary>
            private void build(QueuedThreadState queue)
            {
                if (!IsVisible)
                {
                    nowBuilding = false;
                    return;
                }

                isPreviewLoaded = true;

                // Renders at the unscaled NodeHeight; Draw stretches the bitmap to the scaled
                // FolderHeight, so scale changes need no rebuild.
                previewImage = GeneratePreviewBitmap(cache.pictures, Host.NodeHeight);

                Host.Invalidate();

                isPreviewLoaded = true;
            }

            /// <summary>
            /// Produces a square bitmap NodeHeight on each side. A folder with no sample paths gets
            /// the empty-folder skin image. Otherwise up to three thumbnails are layered into fixed
            /// slots, with later slots painted over earlier ones.
            /// </summary>
            public static Bitmap GeneratePreviewBitmap(string[] filePaths, int nodeHeight)
            {
                Bitmap newPreviewImage = new Bitmap(nodeHeight, nodeHeight);

                using (Graphics drawingZone = Graphics.FromImage(newPreviewImage))
                {
                    Point temp = new Point(6, 6);
                    // Each thumbnail takes half the bitmap's side; for example, NodeHeight 100
                    // gives 50-pixel pictures.
                    int pictureSize = (int)(nodeHeight * 0.50f);

                    if (filePaths == null || filePaths.Length == 0)
                    {
                        drawingZone.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_EmptyFolder, new Rectangle(0, 0, nodeHeight, nodeHeight));
                        return newPreviewImage;
                    }

                    // i walks the file list while j is the slot number. For NodeHeight 100 the
                    // slots are at (25,40), (40,25) and (10,10). Indices past slot 2 match no case
                    // and draw nothing.
                    for (int i = 0, j = 0; i < filePaths.Length; )
                    {
                        try
                        {
                            switch (j)
                            {
                                case 0:

                                    temp = new Point((nodeHeight - pictureSize) / 2, (int)(nodeHeight * 0.40f));

                                    drawPreviewPicture(
                                        drawingZone,
                                        new Bitmap(ThumbnailsManager.GetThumbnail(filePaths[i], new Size(128, 128)).ThumbnailPath),
                                        temp,
                                        new Size(pictureSize, pictureSize),
                                        0,
                                        nodeHeight);
                                    break;
                                case 1:

                                    temp = new Point((int)(nodeHeight * 0.40f), (int)(nodeHeight * 0.25f));

                                    drawPreviewPicture(
                                        drawingZone,
                                        new Bitmap(ThumbnailsManager.GetThumbnail(filePaths[i], new Size(128, 128)).ThumbnailPath),
                                        temp,
                                        new Size(pictureSize, pictureSize),
                                        0,
                                        nodeHeight);
                                    break;
                                case 2:

                                    temp = new Point((int)(nodeHeight * 0.1f), (int)(nodeHeight * 0.1f));

                                    drawPreviewPicture(
                                        drawingZone,
                                        new Bitmap(ThumbnailsManager.GetThumbnail(filePaths[i], new Size(128, 128)).ThumbnailPath),
                                        temp,
                                        new Size(pictureSize, pictureSize),
                                        0,
                                        nodeHeight);
                                    break;
                            }
                        }
                        catch
                        {
                            // A failed thumbnail hands its slot to the next file. For example,
                            // with files a, b and c where b fails: a fills slot 0, b's failure
                            // sets j back to 0, the increment makes it 1, and c fills slot 1.
                            j--;
                        }

                        if (++i < filePaths.Length)
                        {
                            temp.X += 10;
                            temp.Y += 10;
                            j++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                return newPreviewImage;
            }

            /// <summary>
            /// Draws a skin frame behind the picture and then the picture, fitted inside
            /// pictureSize. Rotation happens only for a non-zero angle, and every call in this
            /// class passes 0.
            /// </summary>
            static void drawPreviewPicture(Graphics zone, Bitmap picture, Point location, Size pictureSize, int angle, int nodeHeight)
            {
                Matrix newTransform = null;

                if (angle != 0)
                {
                    newTransform = zone.Transform;
                    newTransform.RotateAt((float)angle, new PointF(location.X + pictureSize.Width / 2, location.Y + pictureSize.Height / 2));
                    zone.Transform = newTransform;
                    newTransform.Dispose();
                }

                // The frame margin is 17 pixels at the picture-to-node ratio. For example, a
                // 50-pixel picture in a 100-pixel node gives 8 (17 x 0.5 truncated), so the frame
                // covers 66 x 66 pixels around the picture.
                int bckX = (int)(((float)pictureSize.Width / (float)nodeHeight) * (float)17);
                int bckY = (int)(((float)pictureSize.Height / (float)nodeHeight) * (float)17);

                zone.InterpolationMode = InterpolationMode.HighQualityBicubic;
                zone.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_PictureBackground, new Rectangle(location.X - bckX, location.Y - bckY, pictureSize.Width + bckX * 2, pictureSize.Height + bckY * 2));

                zone.InterpolationMode = InterpolationMode.Bilinear;
                zone.DrawImage(
                    ThumbnailCreator.FromImage(picture, new ThumbnailAttributes(pictureSize, ThumbnailFitTypes.Inscribe)),
                    new Rectangle(location, pictureSize)
                    );

                // Restores the identity transform so a rotation cannot leak into the next picture
                // drawn on the same Graphics.
                zone.ResetTransform();
            }

            /// <summary>
            /// Runs on the UI thread, either from the Collapsed setter or through BeginInvoke from
            /// the timer's queued work, because it changes node lists and the layout. Children are
            /// built only once per node until RebuildFolder.
            /// </summary>
            void PostBuild(DirectoryInfo info, ImagesFolderNode node)
            {
                // The node may have been removed from its parent, or disposed with the old root
                // by RebuildTree, while this call waited. A detached node is left alone. Parent
                // must be non-null, so this is never called on root.
                if (node.Parent.SubFolders == null || node.Parent.SubFolders.IndexOf(node) == -1) //NOTE: We need to check that this node hasn't been deleted in meantime (from main thread?, linked list is too unstable)
                    return;

                if (isSubFoldersBuilded)
                    return;

                isProcessingSubFolders = true;

                try
                {
                    // Lists immediate subdirectories only; deeper levels are built when their
                    // nodes are drawn or expanded.
                    DirectoryInfo[] folders = info.GetDirectories();

                    for (int i = 0; i < folders.Length; i++)
                    {
                        DirectoryInfo folderInfo = folders[i];

                        // The new node records this node as parent but is not yet in its list,
                        // since only the root auto-adds children.
                        ImagesFolderNode newFolder = new ImagesFolderNode(Host, node);

                        // With ShowAllFolders every subdirectory becomes a child. The node is
                        // added before Info is set, so the duplicate check in Contains does not
                        // apply.
                        if (Host.ShowAllFolders)
                        {
                            node.AddFolder(newFolder);
                            newFolder.Info = folderInfo;
                        }
                        else
                        {
                            newFolder.Info = folderInfo;

                            // Without ShowAllFolders only folders with matching files are shown.
                            // Because Info is set first, Contains can reject a path already
                            // present.
                            if (newFolder.cache.picturesCount > 0)
                            {
                                node.AddFolder(newFolder);
                            }
                            else
                            {
                                // A folder without pictures is not shown itself. Its own
                                // subdirectories are scanned with this node as their parent, so
                                // picture folders below it are lifted one level up. For example,
                                // in A\Empty\Pics with pictures only in Pics, Pics appears
                                // directly under A. This repeats through any depth of picture-less
                                // folders.
                                newFolder.PostBuild(folderInfo, node);
                                newFolder = null;
                            }
                        }
                    }
                }
                catch { }

                // Both flags change after the loop even if the listing threw, which the empty
                // catch allows; the node then keeps whatever children were added before the error.
                isProcessingSubFolders = false;
                isSubFoldersBuilded = true;

                Host.RefreshLayout();
                Host.Invalidate();
            }

            /// <summary>
            /// Draws the continuing vertical guide for each ancestor level whose branch still has
            /// later siblings, walking up one parent per call. Each segment spans the height of the
            /// row being drawn. The walk stops at the level whose parent is the root, since
            /// top-level folders have no guide column.
            /// </summary>
            void DrawMargins(PaintEventArgs e, ImagesFolderNode nodeToCheck, int iHeight, Size size, Point mPoint)
            {
                if (nodeToCheck.Parent != null && !nodeToCheck.Parent.IsRoot)
                {
                    // Locates the branch among its siblings to decide whether the line at this
                    // level has to continue past the current row.
                    int currentIndex = nodeToCheck.Parent.IndexOfFolder(nodeToCheck);

                    if (currentIndex != nodeToCheck.Parent.SubFolders.Count - 1) //NOTE: Otherwise current folder is the last item in the list
                    {
                        e.Graphics.DrawLine(
                            Host.StylePreferences.GuidesPen,
                            new Point(nodeToCheck.Parent.Location.X + mPoint.X, iHeight + Host.VerticalOffset),
                            new Point(nodeToCheck.Parent.Location.X + mPoint.X, iHeight + Host.VerticalOffset + size.Height));
                    }

                    // Moves one level up; the recursion ends at the level whose parent is the
                    // root.
                    DrawMargins(e, nodeToCheck.Parent, iHeight, size, mPoint);
                }
            }

            /// <summary>
            /// Selects current node
            /// </summary>
            public void Select()
            {
                Select(false);
            }

            /// <summary>
            /// Selects current node
            /// </summary>
            /// <param name="includeSubfolders">Selects all relative subfolders</param>
            public void Select(bool includeSubfolders)
            {
                // Adding an already selected node does nothing, because AddNode skips duplicates.
                Selection.AddNode(this);

                // With subfolders included, every built descendant is selected too, whether it is
                // shown or hidden under a collapsed parent.
                if (includeSubfolders)
                    processCollapsingOnParent(this, true, includeSubfolders);

                Host.Invalidate();
            }

            /// <summary>
            /// Deselects current node
            /// </summary>
            public void Deselect()
            {
                Deselect(false);
            }

            /// <summary>
            /// Deselects current node
            /// </summary>
            /// <param name="includeSubfolders">Deselects all relative subfolders</param>
            public void Deselect(bool includeSubfolders)
            {
                // Removing a node that is not selected does nothing.
                Selection.RemoveNode(this);

                if (includeSubfolders)
                    processCollapsingOnParent(this, false, includeSubfolders);

                Host.Invalidate();
            }

            /// <summary>
            /// Gets a next sibling node
            /// </summary>
            /// <returns></returns>
            public ImagesFolderNode GetNextSibling()
            {
                // Returns null for the root and for the last child of its parent.
                if (IsRoot)
                    return null;

                int index = Index;

                if (index + 1 < Parent.SubFolders.Count)
                    return Parent.SubFolders[index + 1];
                else
                    return null;
            }

            /// <summary>
            /// Gets a next node in the tree node structure
            /// </summary>
            /// <returns></returns>
            public ImagesFolderNode GetNext()
            {
                // next node is
                // if this node is uncollapsed and has child nodes uncollapsed - first child node
                // or if this node has another brother next to it - brother
                // or if this node has parent - parent's next node, or parent has brother, or parent's parent has brother etc...
                // if nothing returns, then it's the end of the list, therefore it should return null
                return getNext(this);
            }

            /// <summary>
            /// currentNode tells the first call apart from calls coming back up from a child: only
            /// the first call may step into children. For example, with A expanded over A1 and A2
            /// and a sibling B: GetNext(A) is A1, GetNext(A1) is A2, and GetNext(A2) climbs to A,
            /// skips its children and returns B.
            /// </summary>
            ImagesFolderNode getNext(ImagesFolderNode currentNode)
            {
                if (currentNode == this)
                {
                    // first check if child
                    if (IsHavingChildren && !collapsed)
                    {
                        return SubFolders[0];
                    }
                }

                ImagesFolderNode nextBrotherNode = GetNextSibling();

                if (nextBrotherNode != null)
                    return nextBrotherNode;

                // Climbs until an ancestor has a next sibling; reaching the root, which has no
                // sibling and no parent, ends the walk with null.
                if (Parent != null)
                    return Parent.getNext(this);

                return null;
            }

            /// <summary>
            /// Gets a previous sibling node
            /// </summary>
            /// <returns></returns>
            public ImagesFolderNode GetPreviousSibling()
            {
                if (IsRoot)
                    return null;

                int index = Index;

                if (index - 1 > -1)
                    return Parent.SubFolders[index - 1];
                else
                    return null;
            }

            /// <summary>
            /// Gets a previous node in the tree node structure
            /// </summary>
            /// <returns></returns>
            public ImagesFolderNode GetPrevious()
            {
                return getPrevious(this);
            }

            /// <summary>
            /// From the node itself: take the previous sibling and descend to its deepest last
            /// shown descendant, or else the parent. The first top-level folder returns null. For
            /// example, with A expanded over A1 and an expanded A2 holding A2a, then B:
            /// GetPrevious(B) is A2a.
            /// </summary>
            ImagesFolderNode getPrevious(ImagesFolderNode currentNode)
            {
                if (IsRoot) //NOTE: Neither root nor it's subfolders
                    return null;

                if (currentNode == this)
                {
                    ImagesFolderNode nextBrotherNode = GetPreviousSibling();

                    if (nextBrotherNode != null)
                        return nextBrotherNode.getPrevious(currentNode);

                    // Top-level folders have no previous node above the first one, because the
                    // hidden root is never a result.
                    if (parent.IsRoot)
                        return null;

                    return parent;
                }
                else
                {
                    // Descends through last children only while each node is expanded and built,
                    // so hidden rows are skipped.
                    if (IsHavingChildren && !collapsed)
                    {
                        return SubFolders[SubFolders.Count - 1].getPrevious(currentNode);
                    }
                    else
                        return this;
                }
            }

            /// <summary>
            /// Recursively selects or deselects every built descendant, regardless of whether each
            /// is collapsed.
            /// </summary>
            void processCollapsingOnParent(ImagesFolderNode node, bool select, bool includeSubfolders)
            {
                foreach (ImagesFolderNode childNode in node.SubFolders)
                {
                    if (select)
                        childNode.Select();
                    else
                        childNode.Deselect();

                    if (includeSubfolders)
                        processCollapsingOnParent(childNode, select, includeSubfolders);
                }
            }

            /// <summary>
            /// Tests X only, within the guide column from Location.X to Location.X + GuidesWidth,
            /// both ends excluded. The pointer X is shifted by the horizontal offset into tree
            /// coordinates. For example, Location.X 20 and GuidesWidth 16 hit for tree X 21 to 35.
            /// A hit also toggles Collapsed.
            /// </summary>
            internal bool IsMouseOnArrow(MouseEventArgs e)
            {
                if (e.X + Host.HorizontallOffset > Location.X && e.X + Host.HorizontallOffset < Location.X + Host.StylePreferences.GuidesWidth)
                {
                    Collapsed = !Collapsed;

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Uses the same column test as IsMouseOnArrow but only records the result; it
            /// invalidates on every call so the arrow image can change.
            /// </summary>
            internal void IsMouseOnArrowHover(MouseEventArgs e)
            {
                if (e.X + Host.HorizontallOffset > Location.X && e.X + Host.HorizontallOffset < Location.X + Host.StylePreferences.GuidesWidth)
                    mouseOverArrow = true;
                else
                    mouseOverArrow = false;

                Host.Invalidate();
            }

            internal void MouseDown(MouseEventArgs e)
            {
                // Only the left button toggles; other buttons leave the node as it is.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    Collapsed = !Collapsed;
            }

            /// <summary>
            /// Assigns tree positions in display order using a cursor passed by reference. Each
            /// non-root node takes the cursor, moves it down one GuidesHeight (row plus scaled
            /// spacing) and indents X for its children, then restores X afterwards. For example,
            /// with GuidesHeight 110 and LevelIndent 20: top-level A at (0,0), its child A1 at
            /// (20,110), next top-level B at (0,220).
            /// </summary>
            internal void GetLocations(ref Point location)
            {
                if (!IsRoot)
                {
                    this.location = location;

                    // spacing
                    location.Y += Host.StylePreferences.GuidesHeight;

                    // offset from left
                    location.X += Host.LevelIndent;

                    nowBuilded = true;
                }

                // Children are placed only when they are shown. Nodes under a collapsed parent
                // keep their old Location, which Draw and Search do not reach.
                if ((!Collapsed && IsSubFoldersBuilded) || IsRoot)
                {
                    foreach (ImagesFolderNode node in SubFolders)
                    {
                        node.GetLocations(ref location);
                    }
                }

                // The root's walk ends the whole layout, so it triggers one repaint with the new
                // positions.
                if (!IsRoot)
                    location.X -= Host.LevelIndent;
                else
                    Host.Invalidate();
            }

            internal void SetParent(ImagesFolderNode parent)
            {
                this.parent = parent;
            }
            
            public void AddFolder(ImagesFolderNode imagesFolderNode)
            {
                // Skips the add when a child with the same FullName exists. A node whose Info is
                // still null is always added.
                if (!Contains(imagesFolderNode))
                {
                    subImagesFolders.Add(imagesFolderNode);
                    imagesFolderNode.SetParent(this);
                }
            }

            public void InsertFolder(int index, ImagesFolderNode imagesFolderNode)
            {
                if (!Contains(imagesFolderNode))
                {
                    subImagesFolders.Insert(index, imagesFolderNode);
                    imagesFolderNode.SetParent(this);
                }
            }
            
            /// <summary>
            /// Compares FullName strings exactly against every existing child, each of which must
            /// already have Info. A candidate without Info is never reported as contained.
            /// </summary>
            public bool Contains(ImagesFolderNode imagesFolderNode)
            {
                bool contains = false;

                if (imagesFolderNode.Info != null)
                {
                    // check if images folders contain specified directory
                    for (int i = 0; i < SubFolders.Count; i++)
                    {
                        ImagesFolderNode containedFolder = SubFolders[i];

                        if (containedFolder.Info.FullName == imagesFolderNode.Info.FullName)
                            contains = true;
                    }
                }

                return contains;
            }

            public void RemoveFolder(ImagesFolderNode imagesFolderNode)
            {
                SubFolders.Remove(imagesFolderNode);
            }
            
            /// <summary>
            /// Matches by reference, not by path; a node not in the list gives -1.
            /// </summary>
            public int IndexOfFolder(ImagesFolderNode imagesFolderNode)
            {
                return SubFolders.IndexOf(imagesFolderNode);
            }

            /// <summary>
            /// Returns subfolder at the specified index
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public ImagesFolderNode GetSubFolder(int index)
            {
                return SubFolders[index];
            }

            /// <summary>
            /// Draws tree structure, its two dimensional nodes bitmap description and texts
            /// </summary>
            /// <param name="e"></param>
            public void Draw(PaintEventArgs e)
            {
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                if (!IsRoot && nowBuilded)
                {
                    int folderHeight = Host.FolderHeight;
                    Point imagesRootMapLocation = Location;
                    imagesRootMapLocation.Y += Host.VerticalOffset;
                    imagesRootMapLocation.X -= Host.HorizontallOffset;

                    // the root folder is usually not displayed
                    if (imagesRootMapLocation.Y + folderHeight >= 0)
                    {
                        // Rows straddling the top or bottom edge are still painted; the graphics
                        // clip hides the part outside the control.
                        if (imagesRootMapLocation.Y <= Host.Height) // see if node is visible on the screen in order to draw it
                        {
                            // build current folder's preview image if loaded
                            if (!nowBuilding)
                            {
                                // Set before queueing so repeated paints enqueue only one preview
                                // job until build resets it.
                                nowBuilding = true;
                                Host.QueueManager.EnqueueThread(new QueuedThreadStart(build), ThreadPriority.Normal, true);
                            }

                            // build current folder's sub folders if not loaded yet
                            if (!nowLoadingSubFolders && !IsRoot)
                            {
                                // The timer is one-shot (period 0) and fires after
                                // LoadingSubfoldersSuspendTime milliseconds on a thread-pool
                                // thread. A row scrolled past before then only clears the flag, so
                                // a fast scroll through many folders lists none of them. A row
                                // still visible queues work that hands PostBuild to the UI thread
                                // with BeginInvoke.
                                nowLoadingSubFolders = true;
                                loadSubFoldersTimer = new System.Threading.Timer(
                                    (timerState) =>
                                    {
                                        if (IsVisible)
                                        {
                                            Host.QueueManager.EnqueueThread(
                                                (QueuedThreadState queueState) =>
                                                {
                                                    Host.BeginInvoke(new MethodInvoker(() => PostBuild(Info, this)));
                                                }, ThreadPriority.Normal);

                                            if (loadSubFoldersTimer != null)
                                            {
                                                loadSubFoldersTimer = null;
                                            }
                                        }
                                        else
                                            nowLoadingSubFolders = false;
                                    }, null, Host.LoadingSubfoldersSuspendTime, 0); //NOTE: We don't want to load subfolders of a node, which is NOT visible, because it is waste of processing time
                            }

                            // Normal rows are not filled; only hover or selection paints a
                            // background band.
                            bool fillForeground = false;

                            // conditional fill of the node itself
                            Color TBC;
                            Color titleFC;

                            if (Equals(Host.HoverNode))
                            {
                                TBC = Host.StylePreferences.HoverTitleBackgroundColor;
                                titleFC = Host.StylePreferences.HoverTitleFontColor;

                                fillForeground = true;
                            }
                            else
                            {
                                TBC = Host.StylePreferences.NormalTitleBackgroundColor;
                                titleFC = Host.StylePreferences.NormalTitleFontColor;
                            }

                            // Checked after hover, so a selected row keeps the selection colours
                            // even under the pointer.
                            if (IsSelected)
                            {
                                TBC = Host.StylePreferences.SelectedTitleBackgroundColor;
                                titleFC = Host.StylePreferences.SelectedTitleFontColor;

                                fillForeground = true;
                            }

                            // The band spans the full control width from X 0, ignoring indent and
                            // horizontal scroll.
                            if (fillForeground)
                                e.Graphics.FillRectangle(new SolidBrush(TBC), new Rectangle(0, imagesRootMapLocation.Y, Host.Width, Host.FolderHeight));

                            // draw lines
                            if (!Parent.IsRoot)
                            {
                                // When the node has children, the outer line stops short by the
                                // arrow's centre offset so it meets the arrow image; for a leaf,
                                // it runs to the column's edge.
                                int correction = Host.StylePreferences.GuidesHorizontalCenter;

                                if (!IsHavingChildren)
                                    correction = 0;

                                // outer horizontal line
                                e.Graphics.DrawLine(
                                    Host.StylePreferences.GuidesPen,
                                    new Point(imagesRootMapLocation.X + Host.StylePreferences.GuidesWidth - Host.LevelIndent, imagesRootMapLocation.Y + Host.StylePreferences.GuidesVerticalCenter),
                                    new Point(imagesRootMapLocation.X + Host.StylePreferences.GuidesWidth - correction, imagesRootMapLocation.Y + Host.StylePreferences.GuidesVerticalCenter));

                                // inner horizontal line
                                e.Graphics.DrawLine(
                                     Host.StylePreferences.GuidesPen,
                                     new Point(imagesRootMapLocation.X - Host.LevelIndent + Host.StylePreferences.GuidesHorizontalCenter, imagesRootMapLocation.Y + Host.StylePreferences.GuidesVerticalCenter),
                                     new Point(imagesRootMapLocation.X - Host.LevelIndent + Host.StylePreferences.GuidesWidth, imagesRootMapLocation.Y + Host.StylePreferences.GuidesVerticalCenter));

                                // vertical line

                                int lastWidth = Host.StylePreferences.GuidesHeight;

                                // The last child's vertical connector ends at the row's centre,
                                // forming an L-shaped corner. Other children run the full
                                // GuidesHeight to reach the next sibling.
                                if (Parent.IndexOfFolder(this) == Parent.SubFolders.Count - 1)
                                    lastWidth = Host.StylePreferences.GuidesVerticalCenter + (int)(Host.StylePreferences.GuidesPen.Width / 2.0f);

                                e.Graphics.DrawLine(
                                 Host.StylePreferences.GuidesPen,
                                 new Point(imagesRootMapLocation.X - Host.LevelIndent + Host.StylePreferences.GuidesHorizontalCenter, imagesRootMapLocation.Y),
                                 new Point(imagesRootMapLocation.X - Host.LevelIndent + Host.StylePreferences.GuidesHorizontalCenter, imagesRootMapLocation.Y + lastWidth));
                            }

                            DrawMargins(e, Parent, Location.Y, new Size(Host.StylePreferences.GuidesWidth, Host.StylePreferences.GuidesHeight), new Point(Host.StylePreferences.GuidesHorizontalCenter, Host.StylePreferences.GuidesVerticalCenter));

                            // draw guides (arrows) if there is any sub folders

                            if (IsSubFoldersBuilded && IsHavingChildren)
                            {
                                // An expanded node with children draws a stub from its arrow's
                                // centre to the bottom of its row, where the children's guides
                                // continue. The arrow image itself is picked by expansion state
                                // and mouseOverArrow.
                                if (!Collapsed)
                                {
                                    e.Graphics.DrawLine(
                                    Host.StylePreferences.GuidesPen,
                                    new Point(imagesRootMapLocation.X + Host.StylePreferences.GuidesHorizontalCenter, imagesRootMapLocation.Y + Host.StylePreferences.GuidesVerticalCenter),
                                    new Point(imagesRootMapLocation.X + Host.StylePreferences.GuidesHorizontalCenter, imagesRootMapLocation.Y + Host.StylePreferences.GuidesHeight));

                                    if (mouseOverArrow)
                                        e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_Guides_Minus, new Rectangle(imagesRootMapLocation, new Size(Host.StylePreferences.GuidesWidth, Host.StylePreferences.GuidesHeight)));
                                    else
                                        e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_Guides_MinusOn, new Rectangle(imagesRootMapLocation, new Size(Host.StylePreferences.GuidesWidth, Host.StylePreferences.GuidesHeight)));
                                }
                                else
                                {
                                    if (mouseOverArrow)
                                        e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_Guides_Plus, new Rectangle(imagesRootMapLocation, new Size(Host.StylePreferences.GuidesWidth, Host.StylePreferences.GuidesHeight)));
                                    else
                                        e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_Guides_PlusOn, new Rectangle(imagesRootMapLocation, new Size(Host.StylePreferences.GuidesWidth, Host.StylePreferences.GuidesHeight)));
                                }
                            }

                            // draw folder tile
                            imagesRootMapLocation.X += Host.StylePreferences.GuidesWidth;

                            // The preview and its placeholder are both stretched to the scaled
                            // FolderHeight square right of the guide column.
                            if (FolderPreviewImage != null)
                            {
                                e.Graphics.DrawImage(FolderPreviewImage, new Rectangle(imagesRootMapLocation.X, imagesRootMapLocation.Y, Host.FolderHeight, Host.FolderHeight));
                            }
                            else
                            {
                                e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_PreviewUnloaded, new Rectangle(imagesRootMapLocation.X, imagesRootMapLocation.Y, Host.FolderHeight, Host.FolderHeight));
                            }

                            // The processing overlay stays until PostBuild has run for this node.
                            if (!IsSubFoldersBuilded)
                            {
                                e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_ProcessingSubFolders, new Rectangle(imagesRootMapLocation.X, imagesRootMapLocation.Y, Host.FolderHeight, Host.FolderHeight));
                            }

                            Point location = Location;
                            // The title sits at the offset computed by MatchStyles, right of the
                            // guide column and the preview. The layout rectangle is 10000 pixels
                            // wide, so long names are not trimmed by width in practice.
                            Point titleLocation = new Point(location.X - Host.HorizontallOffset + Host.StylePreferences.TitleLocation.X, Location.Y + Host.VerticalOffset + Host.StylePreferences.TitleLocation.Y);
                            e.Graphics.DrawString(Title, new Font(Host.StylePreferences.TitleFontFamily, Host.StylePreferences.TitleFontSize), new SolidBrush(titleFC),
                                new Rectangle(titleLocation, new Size(10000, Host.FolderHeight)), Host.StylePreferences.TitleFormat);

                            // The dotted frame marks keyboard focus only. It is narrowed by the
                            // vertical scroll bar's width when that bar is shown.
                            if (this == Host.FocusedNode)
                            {
                                int vs = (Host.VScroll ? SystemInformation.VerticalScrollBarWidth : 0);
                                e.Graphics.DrawRectangle(Host.StylePreferences.FocusPen, new Rectangle(0, imagesRootMapLocation.Y, Host.Width - vs - 1, Host.FolderHeight));
                            }
                        }
                        else if (imagesRootMapLocation.Y > Host.Height)
                            return;
                    }
                }
                
                if (!Collapsed || IsRoot)
                {
                    // Children are laid out top to bottom, so the loop stops at the first one
                    // whose top is below the viewport; setting i to Count acts as a break.
                    for (int i = 0; i < subImagesFolders.Count; i++)
                    {
                        ImagesFolderNode node = subImagesFolders[i];

                        if (node.Location.Y + Host.VerticalOffset <= Host.Height)
                        {
                            node.Draw(e);
                        }
                        else
                            i = subImagesFolders.Count;
                    }
                }
            }

            /// <summary>
            /// Measures the title with the host's Font, unscaled, so Width does not follow
            /// ScaleFactor. Each call also refreshes the host's horizontal scroll range.
            /// </summary>
            void RegisterTitleWidth()
            {
                Size titleSize;

                using (Graphics graphics = Host.CreateGraphics())
                {
                    titleSize = graphics.MeasureString(Title, Host.Font).ToSize();
                }

                width = Host.NodeHeight + titleSize.Width + Host.NodeLevelIndent;
                Host.SetHorizontalScroll();
            }

            #endregion

            #region Search implementation

            /// <summary>
            /// Returns next (or previous) node whose title starts with the specified text, wrapping around the tree
            /// </summary>
            /// <param name="title">Beginning of the title to look for</param>
            /// <param name="forward">Search direction</param>
            /// <returns>Found node or null</returns>
            public ImagesFolderNode Search(string title, bool forward)
            {
                // An empty tree has nothing to search; this also protects the SubFolders[0] wrap
                // below.
                if (Host.Root.SubFolders.Count == 0)
                    return null;

                // The start node itself is skipped at first and tested last, when the walk wraps
                // back to it.
                ImagesFolderNode node = forward ? GetNext() : GetPrevious();

                while (node != this)
                {
                    bool original = true;

                    if (node == null)
                    {
                        // Falling off either end wraps to the first top-level folder or the
                        // deepest last node. GetLowerMost follows last children regardless of
                        // Collapsed. original stays false, so the wrap node is tested before
                        // moving on.
                        node = forward ? Host.Root.SubFolders[0] : GetLowerMost(Host.Root);
                        original = false;
                    }

                    // Prefix test, ignoring case under the current culture. An IndexOf result of 0
                    // means the title starts with the text; an empty search text therefore matches
                    // any node.
                    if (!node.IsRoot && node.Title.IndexOf(title, 0, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return node;
                    }

                    if (original)
                        node = forward ? node.GetNext() : node.GetPrevious();
                }

                return null;
            }

            /// <summary>
            /// Descends through last built children, whether or not they are expanded.
            /// </summary>
            ImagesFolderNode GetLowerMost(ImagesFolderNode node)
            {
                if (node.IsHavingChildren)
                {
                    return GetLowerMost(node.SubFolders[node.SubFolders.Count - 1]);
                }

                return node;
            }

            /// <summary>
            /// Returns node displayed at the specified location
            /// </summary>
            /// <param name="location">Location in tree coordinates</param>
            /// <returns>Found node or null</returns>
            public ImagesFolderNode Search(Point location)
            {
                // Hit-tests Y only, with both row edges inclusive. For example, a row at Y 110
                // with FolderHeight 100 covers 110 to 210. A click at 215, in the spacing gap
                // before the next row, returns null. Only shown nodes are searched, and the first
                // match ends the walk.
                ImagesFolderNode resultNode = null;

                // see if current node is a good match and not a container-folder waypoint which has to be skipped in search

                if (location.Y >= Location.Y && (location.Y <= Location.Y + Host.FolderHeight && !IsRoot)) // if so return the node
                    return this;

                // and check nodes recursively

                if (!Collapsed || IsRoot)
                {
                    // An expanded node without built children cannot contain the point, so this
                    // level answers null directly.
                    if (subImagesFolders.Count > 0)
                    {
                        if (resultNode == null)
                        {
                            for (int i = 0; i < SubFolders.Count; i++)
                            {
                                ImagesFolderNode node = subImagesFolders[i];

                                // and if we did not found anything, return now
                                if (resultNode == null)
                                    resultNode = node.Search(location);
                                else
                                    i = SubFolders.Count;
                            }
                        }
                    }
                    else
                        return null; // stop processing at this level
                }

                return resultNode;
            }

            /// <summary>
            /// Returns child node that represents match of a folder path in one of root's subfolders tree
            /// <para>
            /// Search function relies on splitting up path address of a folder into several subfolders and then searching the node
            /// </para>
            /// </summary>
            /// <param name="path">Absolute path to the folder</param>
            /// <param name="root">Path the splitting stops at</param>
            /// <param name="exact">Whether only an exact match is returned</param>
            /// <returns>Found node or null</returns>
            public ImagesFolderNode Search(string path, string root, bool exact)
            {
                Stack<DirectoryInfo> stackot = getStackFromPath(path, root);

                return searchExactPath(stackot, exact, null);
            }

            /// <summary>
            /// Pops one ancestor level per call, from the outermost down. A level that matches no
            /// child is simply dropped and the next one is tried at the same node, so parts above a
            /// top-level folder (such as the drive root) are skipped. With exact set, running out
            /// of levels gives null; without it, the deepest node matched so far is returned.
            /// </summary>
            ImagesFolderNode searchExactPath(Stack<DirectoryInfo> stack, bool exact, ImagesFolderNode lastFoundNode)
            {
                // recursive operation

                if (stack.Count == 0)
                {
                    if (exact)
                        return null;
                    else
                        return lastFoundNode;
                }
                else
                {
                    DirectoryInfo di = stack.Pop();

                    for (int i = 0; i < subImagesFolders.Count; i++)
                    {
                        ImagesFolderNode innerNode = subImagesFolders[i];

                        if (innerNode.Info.FullName == di.FullName)
                        {
                            lastFoundNode = innerNode;

                            // if there is any items in the stack, it means recursion has to continue
                            if (stack.Count > 0)
                                return innerNode.searchExactPath(stack, exact, lastFoundNode);
                            else // and if not, the recursion was completed successfully and the result was returned
                                return innerNode;
                        }
                    }

                    // if recursive variable was not assigned with new value, that means the recursion is completed and failed because corresponding item weren't found
                    return searchExactPath(stack, exact, lastFoundNode);
                }
            }

            /// <summary>
            /// Gets a stack containing different DirectoryInfo's based on root info path and absolute path to the folder
            /// <para>This stack can be used in searching methods which are recursive as an input</para>
            /// </summary>
            Stack<DirectoryInfo> getStackFromPath(string path, string root)
            {
                Stack<DirectoryInfo> result = new Stack<DirectoryInfo>();

                DirectoryInfo fullPath = new DirectoryInfo(path);

                while (fullPath.Parent != null && fullPath.FullName != root)
                {
                    result.Push(fullPath);
                    fullPath = fullPath.Parent;
                }

                result.Push(fullPath);

                return result;
            }

            #endregion

            #region Rebuilding

            /// <summary>
            /// Invalidates previously built node display images (and forces them to rebuild) and removes subfolders nodes
            /// </summary>
            public void RebuildFolder()
            {
                RebuildFolder(false);
            }

            /// <summary>
            /// Invalidates previously built node display images (and forces them to rebuild) and removes subfolders nodes
            /// </summary>
            public void RebuildFolder(bool includeSubfolders)
            {
                // Clears every loading flag so the next paint queues the preview and the subfolder
                // timer again, as for a new node.
                isProcessingSubFolders = false;
                nowBuilding = false;
                nowLoadingSubFolders = false;
                isSubFoldersBuilded = false;
                isPreviewLoaded = false;
                this.previewImage = null;
                // Old child nodes are dropped without Dispose; new ones are built later by
                // PostBuild.
                subImagesFolders.Clear();

                Host.RefreshLayout();
                Host.Invalidate();
                // Reassigning Info revalidates the cache entry against the folder's timestamp and
                // measures the title again.
                this.Info = this.info;

                if (includeSubfolders)
                {
                    foreach (ImagesFolderNode item in SubFolders)
                    {
                        item.RebuildFolder(includeSubfolders);
                    }
                }
            }

            #endregion

            #region Other code

            /// <summary>
            /// Returns a snapshot array; later changes to the tree do not affect it, unlike the
            /// live SubFolders list.
            /// </summary>
            public ImagesFolderNode[] GetSubFolders()
            {
                ImagesFolderNode[] result = new ImagesFolderNode[subImagesFolders.Count];

                for (int i = 0; i < subImagesFolders.Count; i++)
                {
                    result[i] = subImagesFolders[i];
                }

                return result;
            }

            /// <summary>
            /// Closes modified bitmap representation of the preview-image freeing up memory and stops timers and asynchronous operations
            /// </summary>
            public void Dispose()
            {
                // Disposes children first, then drops the list. Afterwards SubFolders returns
                // null, so Draw, GetLocations and Search must not run on a disposed node.
                if (subImagesFolders != null)
                {
                    for (int i = 0; i < subImagesFolders.Count; i++)
                    {
                        subImagesFolders[i].Dispose();
                    }

                    subImagesFolders.Clear();
                    subImagesFolders = null;
                }

                if (previewImage != null)
                    previewImage.Dispose();

                // Disposing the pending timer prevents a later subfolder load for a node that no
                // longer exists.
                if (loadSubFoldersTimer != null)
                    loadSubFoldersTimer.Dispose();
            }

            #endregion
        }

        public class ImagesFolderNodeEventArgs : EventArgs
        {
            ImagesFolderNode node;
            MouseEventArgs eventArgs;

            public ImagesFolderNodeEventArgs(ImagesFolderNode node, MouseEventArgs mouseEventArgs)
            {
                this.node = node;
                this.eventArgs = mouseEventArgs;
            }

            public ImagesFolderNode Node
            {
                get
                {
                    return node;
                }
            }

            public MouseEventArgs MouseEventArgs
            {
                get { return eventArgs; }
            }
        }

        /// <summary>
        /// Ordered by time of selection and free of duplicates, because AddNode checks Contains.
        /// Outside code can only read it, since mutation goes through the explicit ISelectable
        /// members.
        /// </summary>
        public class ImagesFolderNodeSelectionList : IEnumerable<ImagesFolderNode>, ISelectable
        {
            List<ImagesFolderNode> selectedItems = new List<ImagesFolderNode>();

            public ImagesFolderNodeSelectionList()
            {
            }

            public ImagesFolderNode this[int index]
            {
                get
                {
                    return selectedItems[index];
                }
            }

            public int Count
            {
                get
                {
                    return selectedItems.Count;
                }
            }

            /// <summary>
            /// Linear by reference; called for every drawn row through IsSelected.
            /// </summary>
            public bool Contains(ImagesFolderNode node)
            {
                return selectedItems.Contains(node);
            }

            IEnumerator<ImagesFolderNode> System.Collections.Generic.IEnumerable<ImageFoldersTreeView.ImagesFolderNode>.GetEnumerator()
            {
                return selectedItems.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return selectedItems.GetEnumerator();
            }

            void ISelectable.Clear()
            {
                selectedItems.Clear();
            }

            void ISelectable.AddNode(ImagesFolderNode node)
            {
                if (!Contains(node))
                {
                    selectedItems.Add(node);
                }
            }

            void ISelectable.RemoveNode(ImagesFolderNode node)
            {
                if (Contains(node))
                {
                    selectedItems.Remove(node);
                }
            }
        }

        /// <summary>
        /// Private to ImageFoldersTreeView, so only code inside this class can cast the selection
        /// list to it.
        /// </summary>
        interface ISelectable
        {
            void Clear();

            void AddNode(ImagesFolderNode node);

            void RemoveNode(ImagesFolderNode node);
        }

        /// <summary>
        /// Carries the data for SelectionDropped. DroppedNodes is the tree's own selection list,
        /// not a copy, and OnMouseMove clears it right after the event returns, so handlers that
        /// keep the nodes must copy them during the event.
        /// </summary>
        public class SelectionDropEventArgs : System.EventArgs
        {
            ImagesFolderNodeSelectionList droppedNodes;
            MouseEventArgs startDragMouseArgs;

            public SelectionDropEventArgs(ImagesFolderNodeSelectionList droppedNodes, MouseEventArgs startDragMouseArgs)
            {
                this.droppedNodes = droppedNodes;
                this.startDragMouseArgs = startDragMouseArgs;
            }

            public ImagesFolderNodeSelectionList DroppedNodes
            {
                get
                {
                    return droppedNodes;
                }
            }

            /// <summary>
            /// The mouse move that crossed the drag threshold, not the original press.
            /// </summary>
            public MouseEventArgs StartDragMouseArgs
            {
                get
                {
                    return startDragMouseArgs;
                }
            }
        }

        /// <summary>
        /// Memory container for each ImagesFoldersTreeView stylistic preferences
        /// </summary>
        public class StylePreferencesStructure : IDisposable
        {
            #region Fonts sizes

            /// <summary>
            /// Unscaled point sizes; MatchStyles multiplies them by ScaleFactor and rounds to whole
            /// points.
            /// </summary>
            public float TitleFontSize = 8;
            public float BodyFontSize = 14;

            #endregion

            #region Positions
            
            /// <summary>
            /// Unscaled height in pixels; MatchStyles derives ScaledTitleHeight from it.
            /// </summary>
            public int TitleHeight = 35;

            int scaledTitleHeight;

            public int ScaledTitleHeight
            {
                get { return scaledTitleHeight; }
            }

            int scaledBodyHeight;

            public int ScaledBodyHeight
            {
                get { return scaledBodyHeight; }
            }

            #endregion

            #region Fonts

            public FontFamily TitleFontFamily = new FontFamily(System.Drawing.Text.GenericFontFamilies.SansSerif);
            public FontFamily BodyFontFamily = new FontFamily(System.Drawing.Text.GenericFontFamilies.SansSerif);
           
            Font titleFont;

            public Font TitleFont
            {
                get { return titleFont; }
            }
            Font bodyFont;

            public Font BodyFont
            {
                get { return bodyFont; }
            }

            #endregion

            #region Each body colors
            
            #region Normal colors

            public Color NormalTitleBackgroundColor = Color.FromArgb(235, 235, 235);
            public Color NormalBodyBackgroundColor = Color.FromArgb(245, 245, 245);
            public Color NormalTitleFontColor = Color.FromArgb(20, 20, 20);
            public Color NormalBodyFontColor = Color.FromArgb(100, 100, 100);

            #endregion

            #region Hover colors

            public Color HoverTitleBackgroundColor = Color.FromArgb(245, 245, 245);
            public Color HoverBodyBackgroundColor = Color.FromArgb(240, 240, 240);
            public Color HoverTitleFontColor = Color.FromArgb(100, 100, 100);
            public Color HoverBodyFontColor = Color.FromArgb(50, 50, 50);
            
            #endregion
            #region Selected colors

            /// <summary>
            /// Derived on each read from the host's BaseColor at full alpha, so changing BaseColor
            /// or BaseColorType recolours selected rows immediately.
            /// </summary>
            public Color SelectedTitleBackgroundColor  
            {
                get
                {
                    return Color.FromArgb(255, Host.BaseColor);
                } 
            }
            public Color SelectedBodyBackgroundColor 
            {
                get
                {
                    // Alpha 20 makes the body tint a faint wash of the base colour.
                    return Color.FromArgb(20, Host.BaseColor);
                }
            }
            public Color SelectedTitleFontColor = Color.FromArgb(255, 255, 255);
            public Color SelectedBodyFontColor = Color.FromArgb(40, 40, 40);

            #endregion

            #endregion

            #region Appearance objects

            public Pen GuidesPen = new Pen(Color.LightGray, (float)1);
            public Pen FocusPen = new Pen(Color.DimGray, (float)1);
            StringFormat title_format = new StringFormat();

            /// <summary>
            /// Gets a StringFormat object representing node's title format
            /// </summary>
            public StringFormat TitleFormat
            {
                get
                {
                    return title_format;
                }
            }

            #endregion

            #region Initialization

            /// <summary>
            /// Creates style preferences for the specified tree view
            /// </summary>
            /// <param name="host">Tree view the preferences belong to</param>
            public StylePreferencesStructure(ImageFoldersTreeView host)
            {
                // Guide sizes and fonts are empty until MatchStyles runs, which the tree's
                // constructor does immediately after creating this object.
                this.host = host;

                GuidesPen.DashStyle = DashStyle.Dash;
                FocusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }

            ImageFoldersTreeView host;

            public ImageFoldersTreeView Host
            {
                get
                {
                    return host;
                }
            }

            public float ScaleFactor
            {
                get
                {
                    return Host.ScaleFactor;
                }
            }

            /// <summary>
            /// Derives every scaled size from the current ScaleFactor, NodeHeight and
            /// VerticalSpacing. It must run again after any of them changes, and the ScaleFactor
            /// setter does so. At scale 1, NodeHeight 100 and spacing 10, guidesHeight is 110. The
            /// title starts right of the guide column plus one preview width.
            /// </summary>
            public void MatchStyles()
            {
                scaledTitleHeight = calcScaledSize(TitleHeight);
                scaledBodyHeight = Host.FolderHeight - scaledTitleHeight;

                // Fonts are rounded to whole points after scaling. For example, 8 at scale 1.3 is
                // 10.4, which becomes 10.
                titleFont = new Font(TitleFontFamily, (float)(int)System.Math.Round(calcScaledFont(TitleFontSize)), FontStyle.Bold);
                bodyFont = new Font(BodyFontFamily, (float)(int)System.Math.Round(calcScaledFont(BodyFontSize)));

                guidesWidth = calcScaledSize(Skin.Skin.Skin_ImagesFolderTreeView_Guides_Plus.Width);
                guidesHeight = Host.FolderHeight + calcScaledSize(Host.VerticalSpacing);
                // Centres of the guide image minus half the pen width, clamped to at least 1. For
                // example, a 16-pixel-wide image with a 1-pixel pen gives 7 at scale 1.
                guidesHorizontalCenter = (int)calcScaledFont((Skin.Skin.Skin_ImagesFolderTreeView_Guides_Plus.Width - GuidesPen.Width) * 0.5f);
                guidesVerticalCenter = (int)calcScaledFont((Skin.Skin.Skin_ImagesFolderTreeView_Guides_Plus.Height - GuidesPen.Width) * 0.5f);
                titleLocation = new Point(guidesWidth + Host.FolderHeight, calcScaledSize(3));
                bodyLocation = new Point(guidesWidth + Host.FolderHeight, calcScaledSize(45));

                title_format.Alignment = StringAlignment.Near;
                title_format.LineAlignment = StringAlignment.Center;
                title_format.Trimming = StringTrimming.EllipsisCharacter;
            }

            /// <summary>
            /// Truncates toward zero; for example, 35 at scale 0.5 gives 17.
            /// </summary>
            int calcScaledSize(int value)
            {
                return (int)((float)value * ScaleFactor);
            }

            /// <summary>
            /// Never returns less than 1, so tiny scales still produce usable fonts and guide
            /// offsets; for example, 8 at scale 0.1 gives 1.
            /// </summary>
            float calcScaledFont(float value)
            {
                float result;

                result = value * ScaleFactor;

                if (result < 1)
                    return 1;
                else
                    return result;
            }

            #endregion

            #region Guides

            int guidesHeight, guidesWidth, guidesHorizontalCenter, guidesVerticalCenter;

            public int GuidesHeight
            {
                get { return guidesHeight; }
            }

            public int GuidesWidth
            {
                get { return guidesWidth; }
            }

            public int GuidesHorizontalCenter
            {
                get { return guidesHorizontalCenter; }
            }

            public int GuidesVerticalCenter
            {
                get { return guidesVerticalCenter; }
            }

            #endregion

            #region Locations

            Point titleLocation, bodyLocation;

            public Point TitleLocation
            {
                get { return titleLocation; }
            }

            public Point BodyLocation
            {
                get { return bodyLocation; }
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Dispose handling method
            /// </summary>
            public void Dispose()
            {
                host = null;

                if (GuidesPen != null)
                    GuidesPen.Dispose();

                if (FocusPen != null)
                    FocusPen.Dispose();

                if (TitleFontFamily != null)
                    TitleFontFamily.Dispose();

                if (BodyFontFamily != null)
                    BodyFontFamily.Dispose();

                if (title_format != null)
                    title_format.Dispose();

                if (titleFont != null)
                    titleFont.Dispose();

                if (bodyFont != null)
                    bodyFont.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// Anchor for shift-click ranges and the start point for the search buttons; set by clicks
        /// and searches, not by arrow keys.
        /// </summary>
        ImagesFolderNode lastSelectedNode;

        #region Memory Control

        /// <summary>
        /// Content height from the last RefreshLayout, including the spacing after the last row;
        /// SetVerticalScroll compares it with the control's height.
        /// </summary>
        internal int totalHeight;

        System.Windows.Forms.VScrollBar vScroll;
        System.Windows.Forms.HScrollBar hScroll;

        #endregion

        #region Animator

        /// <summary>
        /// Offset the animation moves toward, equal to the negated scroll bar value.
        /// </summary>
        int newScrollTarget;
        /// <summary>
        /// Start offset and the Environment.TickCount value captured when the animation began.
        /// </summary>
        int 
            verticalOffsetStart, verticalOffsetStartTime;
        System.Windows.Forms.Timer effectTimer;

        #endregion

        #region ImagesFolderNodeSelectionList and its events

        ImagesFolderNodeSelectionList selection;

        /// <summary>
        /// Gets or sets value indicating whether user can select anything in the tree view
        /// </summary>
        bool selectionEnabled = true;
        
        /// <summary>
        /// Keyboard cursor drawn as a dotted frame. Set to null by mouse presses and searches, so
        /// OnKeyDown reseeds it from lastSelectedNode.
        /// </summary>
        ImagesFolderNode focusedNode;
        /// <summary>
        /// Fixed end of a Shift+arrow range; in single and Ctrl modes it follows the focus after
        /// each key.
        /// </summary>
        ImagesFolderNode rangeAnchorNode;

        /// <summary>
        /// Movement threshold, in pixels on each axis, before a press on a node turns into a drag.
        /// </summary>
        Size dragSize = new System.Drawing.Size(2, 2);

        int nodeHeight = 100;

        /// <summary>
        /// Delay in milliseconds before a visible row lists its subfolders; the constructor sets
        /// 1000.
        /// </summary>
        int loadingSubfoldersSuspendTime;

        /// <summary>
        /// Read by PostBuild at build time, so changing it affects only folders built afterwards;
        /// RebuildTree applies it everywhere.
        /// </summary>
        bool showAllFolders = false;

        /// <summary>
        /// While true, RefreshLayout returns at once; CollapseAll and ExpandAll set it around their
        /// recursion.
        /// </summary>
        bool isCollapsing = false;

        /// <summary>
        /// startingDrag is armed by a press on a node and cleared on release or when a drag starts.
        /// preventingStartDrag is true when that press missed the arrow, and it gates both the
        /// selection changes and the context menu.
        /// </summary>
        bool startingDrag = false;
        bool preventingStartDrag = false;
        /// <summary>
        /// Press point in tree coordinates, kept for hit-testing.
        /// </summary>
        Point LastMouseLocation = new Point(0, 0);
        /// <summary>
        /// Press point in client coordinates, used for the drag threshold so scrolling during a
        /// press is not taken as movement.
        /// </summary>
        Point LastMouseLocationUnchanged = new Point(0, 0);

        ContextMenuStrip imagesFolderContextMenu;

        StylePreferencesStructure stylePreferences;

        // queue manager
        internal ThreadQueueManager QueueManager;

        // searching on control
        SimplePanel searchField;
        Label searchFieldLabel;
        TextBox searchFieldTextBox;
        Button searchDownButton;
        Button searchUpButton;
        IconButton closeSearchUIButton;

        #endregion

        System.ComponentModel.IContainer components;
    }
}
