/*
 * A WinForms control that wraps a TreeView of folders, starting from a list of root paths and
 * loading each folder's subfolders only when it is first expanded. When system icons are on, each
 * node gets its shell icon from SHGetFileInfo, and the icon is stored once per shell icon index in
 * a small or a large image list. Changing a display property rebuilds the tree, and the paths that
 * were expanded are saved first and opened again afterwards. Between BeginInit and EndInit the
 * rebuilds are held back, and EndInit does a single rebuild. Mouse events on the inner tree are
 * passed on with DirectoryNode arguments, and a left-button drag past a small distance starts a
 * link drag of the pressed node.
 */
using System;  
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dranefen.General.Windows;

namespace Dranefen.GUI {
    public class FoldersTree : Control, ISupportInitialize {
        /// <summary>
        /// True between BeginInit and EndInit. While set, RebuildTree and InitializeDirectories
        /// return at once, so setting several properties does not reload the tree several times.
        /// </summary>
        protected bool m_IsInitializing;

        /// <summary>
        /// Edge in pixels of small system icons; it is also the smallest item height RebuildTree
        /// uses.
        /// </summary>
        protected readonly Int32 m_SmallSize = 16;
        protected readonly Int32 m_LargeSize = 32; 
        
        protected System.Windows.Forms.TreeView tvDirectories;
           
        /// <summary>
        /// One struct shared by every SHGetFileInfo call. Its iIcon and hIcon are read right after
        /// each call, and GetIconImage draws the icon it holds.
        /// </summary>
        private NativeMethods.SHFILEINFO m_Shfi = new NativeMethods.SHFILEINFO();
        private IntPtr m_IconHandle;
        private bool m_LargeSystemIcons = false;
        /// <summary>
        /// The pointer must move at least this far from the mouse-down point, on either axis,
        /// before a drag begins.
        /// </summary>
        private Size m_DragMinSize = new Size(10, 10);
        private IContainer components = null;
        private string[] m_InitalDirectories;
        private bool m_AllowDragItem;
        /// <summary>
        /// Set on mouse-down to the node under the pointer, so that node is the one dragged.
        /// </summary>
        private DirectoryNode m_MouseDownNode;
        private Point m_MouseDownPoint;        
        /// <summary>
        /// Set on mouse-down when dragging is allowed. It is cleared on mouse-up, on any move
        /// without the left button, and when a drag starts, so one press starts at most one drag.
        /// </summary>
        private bool m_StartedDrag;
        private bool m_UsetSystemIcons = true;
        /// <summary>
        /// Small and large icons go in separate lists so that every image in a list has that list's
        /// size; SystemIcons picks one by LargeSystemIcons.
        /// </summary>
        private ImageList m_SmallSystemIcons = new ImageList();
        private ImageList m_LargeSystemIconList = new ImageList();
        private ImageList m_ImageList;

        /// <summary>
        /// The inner tree must exist before the icon lists are sized and attached to it.
        /// </summary>
        public FoldersTree() {
            this.InitializeComponent();

            this.InitializeSystemIcons();

            if (m_UsetSystemIcons) {
                tvDirectories.ImageList = this.SystemIcons;
            }            
        }

        #region properties

        /// <summary>
        /// Gives 32x32 when LargeSystemIcons is set and 16x16 otherwise; it is used for drawing
        /// cached icons and for the row height.
        /// </summary>
        protected Size SystemIconSize {
            get {
                if (this.LargeSystemIcons == true) {
                    return new Size(m_LargeSize, m_LargeSize);
                } else {
                    return new Size(m_SmallSize, m_SmallSize);
                }
            }
        }

            [DefaultValue(true)]
        public Boolean UseSystemIcons {
            get {
                return m_UsetSystemIcons;
            }
            set {
                m_UsetSystemIcons = value;
                this.RebuildTree();
            }
        }

            /// <summary>
            /// System supplied image lists that retrieve correct system icons based on the LargeSystemIcons flag
            /// </summary>
            [Browsable(false)]
        public ImageList SystemIcons {
            get {
                if (this.LargeSystemIcons == true) {
                    return m_LargeSystemIconList;
                } else {
                    return m_SmallSystemIcons;
                }
            }
        }

            [DefaultValue(false)]
        public Boolean AllowDragItem {
            get {
                return m_AllowDragItem;
            }
            set {
                m_AllowDragItem = value;
            }
        }

            [DefaultValue(null)]
        public ImageList ImageList {
            // While UseSystemIcons is on, this returns the system list, so an assigned list takes
            // effect only after UseSystemIcons is turned off.
            get {
                if (this.UseSystemIcons == true) {
                    return this.SystemIcons;
                } else {
                    return m_ImageList;
                }
            }
            set {
                m_ImageList = value;
                this.RebuildTree();                

            }
        }

            [DefaultValue(-1)]
        [RelatedImageList("ImageList")]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=2.0.0.0, " + "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Localizable(true)]
        public Int32 ImageIndex {
            // Nodes with system icons use image keys, not indexes, so a fixed 0 is reported here.
            get {
                if (this.UseSystemIcons == true) {
                    return 0;
                } else {
                    return this.tvDirectories.ImageIndex;
                }
            }
            set {
                this.tvDirectories.ImageIndex = value;
            }
        }

            [DefaultValue(-1)]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=2.0.0.0, " + "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [RelatedImageList("ImageList")]
        [Localizable(true)]
        public Int32 SelectedImageIndex {
            get {
                if (this.UseSystemIcons == true) {
                    return 0;
                } else {
                    return this.tvDirectories.SelectedImageIndex;                    
                }
            }
            set {
                this.tvDirectories.SelectedImageIndex = value;
            }
        }    

            [Browsable(false)]
        public TreeNodeCollection Nodes {
            get { return this.tvDirectories.Nodes; }
        }

        /// <summary>
        /// Each path that exists when the tree is built becomes a root node; paths that do not
        /// exist are skipped.
        /// </summary>
        public String[] InitalDirectories {
            get {
                return m_InitalDirectories;
            }
            set {
                m_InitalDirectories = value;
                this.RebuildTree();
            }
        }

            [DefaultValue(false)]
        public Boolean LargeSystemIcons {
            get {
                return m_LargeSystemIcons;
            }
            set {
                m_LargeSystemIcons = value;
                this.RebuildTree();
            }
        }

            [DefaultValue(typeof(BorderStyle), "Fixed3D")]
        public new BorderStyle BorderStyle {
            get {
                return this.tvDirectories.BorderStyle;

            }
            set {
                this.tvDirectories.BorderStyle = value;
            }
        }

            [Browsable(false)]
        public DirectoryNode SelectedNode {
            get {
                return this.tvDirectories.SelectedNode as DirectoryNode;
            }
            set {
                this.tvDirectories.SelectedNode = value;                
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Records the press point and the node under it for the drag test in the MouseMove
        /// handler. A press outside any node stores null, which stops any drag.
        /// </summary>
        private void tvDirectories_NodeMouseDown(object sender, MouseEventArgs e) {
            m_MouseDownPoint = e.Location;
            m_MouseDownNode = tvDirectories.GetNodeAt(e.Location) as DirectoryNode;

            if (m_AllowDragItem) {
                m_StartedDrag = true;
            } else {
                m_StartedDrag = false;
            }
        }

        #endregion

        #region events

        /// <summary>
        /// The shell icon depends on IsExpanded (the open-folder flag), so the icon is fetched
        /// again whenever a node opens or closes.
        /// </summary>
        protected virtual void tvDirectories_AfterExpand(Object sender, TreeViewEventArgs e) {
            this.SetNodeSystemIcon(e.Node as DirectoryNode);
        }

        protected virtual void tvDirectories_AfterCollapse(Object sender, TreeViewEventArgs e) {
            this.SetNodeSystemIcon(e.Node as DirectoryNode);
        }

        /// <summary>
        /// Before a branch opens, temporary child nodes are cleared; the directory is only read
        /// when no real children remain, so a branch loads its subfolders once and reopening it
        /// does not duplicate them. A folder that cannot be read (access denied, or gone) opens
        /// with no children.
        /// </summary>
        protected virtual void tvDirectories_BeforeExpand(Object sender, TreeViewCancelEventArgs e) {
            var node = e.Node as DirectoryNode;
            node.ClearTempNodes();

            if (e.Node.Nodes.Count == 0) {
                DirectoryInfo[] infArray;
                try {
                    infArray = node.Info.GetDirectories();
                } catch (UnauthorizedAccessException) {
                    return;
                } catch (IOException) {
                    return;
                }
                
                // Each new child gets its icon as soon as it is added, in the order GetDirectories
                // returns.
                for (Int32 i = 0; i < infArray.Length; ++i) {
                    var dirInfo = infArray[i];
                    var newNode = new DirectoryNode(dirInfo);
                    node.Nodes.Add(newNode);
                    this.SetNodeSystemIcon(newNode);
                }
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// Clears every node, which also drops all loaded subfolders; RebuildTree saves the
        /// expanded paths before calling this.
        /// </summary>
        protected virtual void InitializeDirectories() {
            if (m_InitalDirectories != null && !m_IsInitializing) {
                tvDirectories.Nodes.Clear();

                foreach (string folder in m_InitalDirectories) {
                    if (Directory.Exists(folder)) {
                        DirectoryInfo dirInfo = new DirectoryInfo(folder);
                        DirectoryNode folderNode = new DirectoryNode(dirInfo);
                        tvDirectories.Nodes.Add(folderNode);
                        this.SetNodeSystemIcon(folderNode);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Mouse events are passed on through the On methods with the node cast to DirectoryNode,
        /// which gives null for any other node type. Drag example: a press at (5,5) followed by a
        /// left-button move to (12,16) gives a Y change of 11, which is at least 10, so DoDragDrop
        /// runs on this control with the node and DragDropEffects.Link.
        /// </summary>
        protected virtual void InitializeComponent() {
            this.tvDirectories = new System.Windows.Forms.TreeView();
            this.SuspendLayout();

            this.tvDirectories.CheckBoxes = false;
            this.tvDirectories.Dock = DockStyle.Fill;
            this.tvDirectories.Location = new System.Drawing.Point(0, 0);
            this.tvDirectories.Name = "tvDirectories";
            this.tvDirectories.Size = new System.Drawing.Size(200, 200);
            this.tvDirectories.TabIndex = 0;
            this.tvDirectories.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvDirectories_AfterCollapse);
            this.tvDirectories.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvDirectories_AfterExpand);
            this.tvDirectories.BeforeExpand += new TreeViewCancelEventHandler(this.tvDirectories_BeforeExpand);
            this.tvDirectories.NodeMouseClick += delegate(object sender, TreeNodeMouseClickEventArgs e) {
                this.OnNodeMouseClick(this, new DirectoryNodeMouseClickEventArgs(e.Node as DirectoryNode, e.Button, e.Clicks, e.X, e.Y, e.Delta));
            };

            this.tvDirectories.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e) {
                this.OnNodeMouseDoubleClick(this, new DirectoryNodeMouseClickEventArgs(e.Node as DirectoryNode, e.Button, e.Clicks, e.X, e.Y, e.Delta));
            };

            this.tvDirectories.NodeMouseHover += delegate(object sender, TreeNodeMouseHoverEventArgs e) {
                this.OnNodeMouseHover(this, new DirectoryNodeEventArgs(e.Node as DirectoryNode));
            };

            this.tvDirectories.MouseMove += delegate(object sender, MouseEventArgs e) {
                if (e.Button == MouseButtons.Left && m_MouseDownNode != null && ( m_AllowDragItem && m_StartedDrag)) {                    
                    if ((Math.Abs(e.Location.X - m_MouseDownPoint.X) >= m_DragMinSize.Width) || (Math.Abs(e.Location.Y - m_MouseDownPoint.Y) >= m_DragMinSize.Height)) {
                        m_StartedDrag = false;
                        this.DoDragDrop(m_MouseDownNode, DragDropEffects.Link);
                    }            
                } else {
                    m_StartedDrag = false;
                }
            };

            this.tvDirectories.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvDirectories_NodeMouseDown);
            this.tvDirectories.MouseUp += delegate(object sender, MouseEventArgs e) {
                m_StartedDrag = false;
            };

            this.Controls.Add(this.tvDirectories);

            this.Name = "ucFoldersTree";
            this.Size = new System.Drawing.Size(200, 200);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Saves the expanded paths, sets the image list and row height, restores the check box
        /// setting, then reloads the roots and opens the saved paths again.
        /// </summary>
        protected virtual void RebuildTree() {
            if (m_IsInitializing) {
                return;
            }
            
            bool check = tvDirectories.CheckBoxes;
            // Must come before InitializeDirectories, which clears the nodes this reads.
            String[] nodesExpanded = this.GetCurrentTreeState();

            // Detaches the old list before attaching whichever list ImageList now returns.
            tvDirectories.ImageList = null;
            tvDirectories.CheckBoxes = false;
            tvDirectories.ImageList = this.ImageList;

            if (this.UseSystemIcons == true) {
                // For example, LargeSystemIcons set gives rows 32 pixels high.
                tvDirectories.ItemHeight = this.SystemIconSize.Height;
            } else {
                if (m_ImageList != null) {
                    // A custom list of 24-pixel images gives rows 24 high; 12-pixel images still
                    // give 16.
                    if (m_ImageList.ImageSize.Height > m_SmallSize) {
                        tvDirectories.ItemHeight = m_ImageList.ImageSize.Height;
                    } else { 
                        tvDirectories.ItemHeight = m_SmallSize;
                    }
                } else { 
                    tvDirectories.ItemHeight = m_SmallSize;
                }
            }

            // Toggles the check boxes off and on, then puts back the value saved at the start.
            tvDirectories.CheckBoxes = false;
            tvDirectories.CheckBoxes = true;
            tvDirectories.CheckBoxes = check;
            
            this.InitializeDirectories();
            this.SetCurrentTreeState(nodesExpanded);
        }
        #endregion

        #region public                       

        /// <summary>
        /// 32-bit color depth keeps the alpha channel of the shell icons.
        /// </summary>
        protected void InitializeSystemIcons() {            
            //create image lists for the system icons
            m_SmallSystemIcons.ImageSize = new Size(m_SmallSize, m_SmallSize);
            m_SmallSystemIcons.ColorDepth = ColorDepth.Depth32Bit;

            m_LargeSystemIconList.ImageSize = new Size(m_LargeSize, m_LargeSize);
            m_LargeSystemIconList.ColorDepth = ColorDepth.Depth32Bit;            
        }

        public void CollapseAll() {
            tvDirectories.CollapseAll();
        }

        public void ExpandAll() {
            tvDirectories.ExpandAll();
        }

        /// <summary>
        /// Fills the bitmap with the tree's BackColor first, so transparent parts of the icon match
        /// the tree. The icon is a clone of the handle held in m_Shfi, which SetNodeSystemIcon
        /// fills just before calling this.
        /// </summary>
        protected Bitmap GetIconImage(IntPtr hIcon, Size size) {
            var icon = (Icon)Icon.FromHandle(m_Shfi.hIcon).Clone();
            var img = new Bitmap(size.Width, size.Height);

            using (var gr = Graphics.FromImage(img)) {
                Rectangle r = new Rectangle(new Point(0, 0), size);
                gr.FillRectangle(new SolidBrush(tvDirectories.BackColor), r);
                gr.DrawImage(icon.ToBitmap(), r);
            }

            return img;
        }

        /// <summary>
        /// Flags example: a small icon for an expanded node gives 0x100|0x1|0x2 = 0x103, and a
        /// large icon for a collapsed node gives 0x100. The image is cached under the shell icon
        /// index as text and drawn only the first time that index is seen. The shell handle is
        /// destroyed after use. If anything throws, the node keeps its old image key.
        /// </summary>
        protected void SetNodeSystemIcon(DirectoryNode node) {
            if (this.UseSystemIcons == false) {
                return;
            }

            const UInt32 ShgfiIcon = 0x100;
            const UInt32 ShgfiSmallIcon = 0x1;
            const UInt32 ShgfiOpenIcon = 0x2;

            Int32 shfiSize = Marshal.SizeOf(m_Shfi);
            UInt32 flags = ShgfiIcon | 
                           (this.LargeSystemIcons ? 0 : ShgfiSmallIcon) | 
                           ((node.IsExpanded) ? ShgfiOpenIcon : 0);            

            m_IconHandle = NativeMethods.SHGetFileInfo(node.Info.FullName, 0, ref m_Shfi, (UInt32)shfiSize, flags);            

            try {                
                if (!(this.SystemIcons.Images.ContainsKey(m_Shfi.iIcon.ToString()))) {
                    this.SystemIcons.Images.Add(m_Shfi.iIcon.ToString(), this.GetIconImage(m_Shfi.hIcon, this.SystemIconSize));
                }

                NativeMethods.DestroyIcon(m_Shfi.hIcon);

                node.ImageKey = m_Shfi.iIcon.ToString();
                node.SelectedImageKey = m_Shfi.iIcon.ToString();
            } catch {
            }
        }
        
        /// <summary>
        /// Descends only into expanded nodes, so an expanded folder under a collapsed parent is not
        /// recorded.
        /// </summary>
        private void GetOpenedNodes(DirectoryNode node, ref List<string> list) {
            if (!node.IsEmpty && node.IsExpanded) {
                list.Add(node.Info.FullName);
                foreach (DirectoryNode child in node.Nodes) {
                    GetOpenedNodes(child, ref list);
                }
            }
        }

        /// <summary>
        /// Returns full paths in depth-first order, parents before their children, and an empty
        /// array when nothing is expanded.
        /// </summary>
        public String[] GetCurrentTreeState() {
                /*
                 * Get path of nodes that are currently expanded (DirectoryNode only)
                 */
                List<String> openedNodes = new List<String>();

                foreach (DirectoryNode node in Nodes) {
                    GetOpenedNodes(node, ref openedNodes);
                }

                var strArray = new String[openedNodes.Count];
                openedNodes.CopyTo(strArray);

                return strArray;
            }

        /// <summary>
        /// Walks down from each root with NextVisibleNode and expands every node whose path is in
        /// the state. Expanding a node runs BeforeExpand, which loads its children; they become
        /// visible and are reached next, so a saved subfolder opens after its parent. The walk runs
        /// past the end of a root's subtree into the roots after it.
        /// </summary>
        public void SetCurrentTreeState(String[] state) {
                /*
                 * Set nodes to the state specified by the array param
                 */
                if (state == null || this.Nodes.Count == 0) {
                    return;
                }

                List<String> nState = new List<String>();
                nState.InsertRange(0, state);

                DirectoryNode node = null;
                foreach (DirectoryNode n in this.Nodes) {
                    node = n;

                    do {
                        if (nState.Contains(node.Info.FullName)) {
                            node.Expand();
                        }
                        node = node.NextVisibleNode as DirectoryNode;
                    } while (node != null);
                    
                } 
            }

        #endregion
            
        #region events 

        public event System.EventHandler SelectedPathsChanged;
        
        /// <summary>
        /// Raises SelectedPathsChanged only when a handler is attached.
        /// </summary>
        protected void OnSelectedPathsChanged(object sender, System.EventArgs e) {
            if (this.SelectedPathsChanged != null) {
                this.SelectedPathsChanged(sender, e);
            }                
        }

        public event EventHandler<DirectoryNodeMouseClickEventArgs> NodeMouseClick;

        /// <summary>
        /// Passes on the sender it is given, which the inner tree's handler sets to this control.
        /// </summary>
        protected void OnNodeMouseClick(object sender, DirectoryNodeMouseClickEventArgs e) {
            if (this.NodeMouseClick != null) {
                this.NodeMouseClick(sender, e);
            }
        }

        public event EventHandler<DirectoryNodeMouseClickEventArgs> NodeMouseDoubleClick;

        protected void OnNodeMouseDoubleClick(Object sender, DirectoryNodeMouseClickEventArgs e) {
            if (this.NodeMouseDoubleClick != null) {
                this.NodeMouseDoubleClick(sender, e);
            }
        }

        public event EventHandler<DirectoryNodeEventArgs> NodeMouseHover;

        protected void OnNodeMouseHover(Object sender, DirectoryNodeEventArgs e) {
            if (this.NodeMouseHover != null) {
                this.NodeMouseHover(sender, e);
            }
        }

        #endregion        

        #region ISupportInitialize Members

        /// <summary>
        /// Call before setting several properties in a row, and pair it with EndInit.
        /// </summary>
        public void BeginInit() {
            m_IsInitializing = true;           
        }

        /// <summary>
        /// Clears the flag before rebuilding, because RebuildTree returns at once while the flag is
        /// set.
        /// </summary>
        public void EndInit() {
            m_IsInitializing = false;       
            this.RebuildTree();
        }

        #endregion
    }
}
