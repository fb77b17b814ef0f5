/*
 * Lets the user tick folders in the inherited directory tree and keeps SelectedPaths, a list of
 * full paths, in step with the check boxes. Ticking a node stores its path, checks its loaded
 * descendants and drops their own entries, so the list tends to hold only the topmost ticked
 * folders. Unticking removes the path and clears the descendants. When the list is assigned or the
 * tree is rebuilt, UpdateSelectedPaths unchecks everything, expands the ancestors of each stored
 * path and then checks the matching nodes. The _TreeNodeChecked flag mutes the AfterCheck handler
 * while that expansion sets check states in code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dranefen.General;
using Dranefen.Thumbnails;


namespace Dranefen.GUI
{
    public sealed class PathChooser : FoldersTree
    {
        /// <summary>
        /// Full directory paths, which IsSelectedPath compares case-insensitively. The getter hands
        /// out this live list, and the tree handlers add to it and remove from it in place.
        /// </summary>
        private List<string> _SelectedPaths = new List<string>();
        /// <summary>
        /// True while ExpandSelectedPaths runs, so tvDirectories_AfterCheck ignores check changes
        /// made in code.
        /// </summary>
        private bool _TreeNodeChecked;

        public PathChooser()
        {
        }

        /// <summary>
        /// Browsable(false) keeps the list out of the designer's property grid.
        /// </summary>
        [Browsable(false)]
        public List<string> SelectedPaths
        {
            get { return _SelectedPaths; }
            // Assigning null stores an empty list, and any assignment re-applies the check marks
            // to the tree.
            set
            {
                _SelectedPaths = value;

                if (_SelectedPaths == null)
                    _SelectedPaths = new List<string>();

                UpdateSelectedPaths();
            }
        }

        private void UncheckAllTreeNodes()
        {
            DirectoryNode dNode;

            foreach (TreeNode tnode in tvDirectories.Nodes)
            {
                dNode = (DirectoryNode)tnode;

                UncheckTreeNode(dNode);
            }
        }

        private void UncheckTreeNode(DirectoryNode node)
        {
            DirectoryNode dNode;

            node.Checked = false;

            if (!node.IsEmpty)
            {
                foreach (DirectoryNode tNode in node.Nodes)
                {
                    dNode = tNode;
                    UncheckTreeNode(dNode);
                }
            }

        }

        /// <summary>
        /// Runs in two passes. First it expands the ancestors of each stored path so their nodes
        /// are loaded, then it walks every loaded node and checks the listed ones. The flag is
        /// already cleared by the second pass, so each check made there goes through
        /// tvDirectories_AfterCheck just like a user click.
        /// </summary>
        public void UpdateSelectedPaths()
        {
            DirectoryNode dNode;

            ExpandSelectedPaths();

            foreach (TreeNode tNode in tvDirectories.Nodes)
            {
                dNode = (DirectoryNode)tNode;
                RecursiveCheckNodes(dNode);
            }
        }

        private void ExpandSelectedPaths()
        {
            Stack<string> nodesToLoad;

            _TreeNodeChecked = true;

            UncheckAllTreeNodes();

            // Iterates over a copy because expanding an already checked node can reach
            // CheckAllTreeViewChildNodes, which removes entries from SelectedPaths.
            foreach (string selectedPath in new List<string>(SelectedPaths))
            {
                foreach (DirectoryNode rootnode in tvDirectories.Nodes)
                {
                    // Each root gets a fresh stack, since a walk under one root pops entries from
                    // it.
                    nodesToLoad = GetUnloadedNodesList(selectedPath);
                    RecursiveCheckTreeNode(rootnode, nodesToLoad);
                }
            }

            _TreeNodeChecked = false;
        }

        /// <summary>
        /// Compares the top of the stack with this node's full name, using exact, case-sensitive
        /// matching. On a match the entry is popped. If deeper entries remain, the node is expanded
        /// and its children are tried against the next entry. Siblings share the stack, so after
        /// one child matches and pops, the others are compared with a deeper path. The node for the
        /// selected path itself is not expanded, because its pop leaves the stack empty.
        /// </summary>
        private void RecursiveCheckTreeNode(DirectoryNode node, Stack<string> nodesToLoad)
        {
            string directory;
            DirectoryInfo dInfo;

            if (nodesToLoad.Count == 0)
                return;

            directory = nodesToLoad.Peek();
            dInfo = new DirectoryInfo(directory);

            if (node.Info.FullName == dInfo.FullName)
            {
                nodesToLoad.Pop();

                if (nodesToLoad.Count > 0)
                {
                    // The BeforeExpand handler is called directly before Expand. Its override also
                    // checks any children whose paths are listed.
                    tvDirectories_BeforeExpand(tvDirectories, new TreeViewCancelEventArgs(node, false, TreeViewAction.Expand));
                    node.Expand();

                    if (!node.IsEmpty)
                        foreach (DirectoryNode tNode in node.Nodes)
                            RecursiveCheckTreeNode(tNode, nodesToLoad);
                }
            }
        }

        /// <summary>
        /// Builds the chain from the path up to its root, with the root on top. For C:\a\b the
        /// pushes are C:\a\b, C:\a and C:\, so Peek returns C:\ first. If anything throws, the
        /// stack keeps what was pushed before the failure. An empty stack makes
        /// RecursiveCheckTreeNode do nothing.
        /// </summary>
        private Stack<string> GetUnloadedNodesList(string path)
        {
            DirectoryInfo dInfo = null;
            Stack<string> nodes = new Stack<string>();

            try
            {
                dInfo = new DirectoryInfo(path);

                while (dInfo.Parent != null)
                {
                    nodes.Push(dInfo.FullName);
                    dInfo = dInfo.Parent;
                }

                nodes.Push(dInfo.FullName);
            }
            catch
            {
            }
            return nodes;
        }

        /// <summary>
        /// Any failure is rethrown as a plain Exception whose message ends with the node's full
        /// path.
        /// </summary>
        private void RecursiveCheckNodes(DirectoryNode node)
        {
            DirectoryNode dNode;

            try
            {
                if (IsSelectedPath(node.Info.FullName))
                    node.Checked = true;

                if (!node.IsEmpty)
                {
                    foreach (DirectoryNode tNode in node.Nodes)
                    {
                        dNode = tNode;
                        RecursiveCheckNodes(dNode);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("{0} {1}", ex.Message, node.Info.FullName));
            }
        }

        /// <summary>
        /// Matching is ordinal and case-insensitive, so C:\Data matches c:\data.
        /// </summary>
        private bool IsSelectedPath(string fullName)
        {
            string currPath;


            foreach (string path in SelectedPaths)
            {
                currPath = path;

                if (!currPath.Equals(fullName, StringComparison.OrdinalIgnoreCase))
                    continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every case-insensitive match and raises OnSelectedPathsChanged once for each
        /// removal. i is stepped back so the element that slides into the freed index is also
        /// checked.
        /// </summary>
        private void RemoveSelectedPath(string path)
        {
            string currPath;

            for (int i = 0; i < SelectedPaths.Count; i++)
            {
                currPath = SelectedPaths[i];

                if (!currPath.Equals(path, StringComparison.OrdinalIgnoreCase))
                    continue;

                SelectedPaths.Remove(currPath);
                OnSelectedPathsChanged(this, EventArgs.Empty);

                --i;
            }
        }

        /// <summary>
        /// Does nothing while _TreeNodeChecked is set.
        /// </summary>
        private void tvDirectories_AfterCheck(object sender, TreeViewEventArgs e)
        {
            DirectoryNode node;

            if (!_TreeNodeChecked)
            {
                node = e.Node as DirectoryNode;

                // Don't let the user uncheck a directory node if it's
                // checked by an ancestor directory node.

                if (node.Parent != null)
                {
                    if (node.Parent.Checked)
                    {

                        if (!node.Checked)
                            node.Checked = true;

                        return;
                    }
                }

                // A checked node first stores its own path. Its loaded descendants are then
                // checked and their separate entries dropped. Each of those child checks re-enters
                // this handler and returns early because the parent is checked. Unchecking removes
                // the path and clears the loaded descendants, and each of their handlers then runs
                // the unchecked branch for itself.
                if (node.Checked)
                {
                    if (!IsSelectedPath(node.Info.FullName))
                        SelectedPaths.Add(node.Info.FullName);

                    CheckAllTreeViewChildNodes(node);
                    OnSelectedPathsChanged(this, EventArgs.Empty);
                }
                else
                {
                    RemoveSelectedPath(node.Info.FullName);
                    UncheckAllTreeViewChildNodes(node);
                }
            }
        }

        /// <summary>
        /// Acts only on loaded children. When the first child is a TempDirectoryNode the subtree is
        /// skipped, and tvDirectories_BeforeExpand checks it later if it is expanded under a
        /// checked parent.
        /// </summary>
        private void CheckAllTreeViewChildNodes(DirectoryNode treeNode)
        {
            DirectoryNode dNode;

            if ((treeNode.Nodes.Count > 0)
                && (!(treeNode.Nodes[0] is TempDirectoryNode)))
            {
                foreach (DirectoryNode childNode in treeNode.Nodes)
                {
                    dNode = childNode;
                    dNode.Checked = true;

                    if (IsSelectedPath(dNode.Info.FullName))
                        SelectedPaths.Remove(dNode.Info.FullName);

                    CheckAllTreeViewChildNodes(dNode);
                }
            }

        }

        private void UncheckAllTreeViewChildNodes(DirectoryNode treeNode)
        {
            DirectoryNode dNode;

            if ((treeNode.Nodes.Count > 0)
                && (!(treeNode.Nodes[0] is TempDirectoryNode)))
            {
                foreach (DirectoryNode childNode in treeNode.Nodes)
                {
                    dNode = childNode;
                    dNode.Checked = false;

                    if (IsSelectedPath(dNode.Info.FullName))
                        SelectedPaths.Remove(dNode.Info.FullName);

                    UncheckAllTreeViewChildNodes(dNode);
                }
            }

        }

        /// <summary>
        /// Rebuilds the roots from InitalDirectories and skips paths that do not exist. A root is
        /// checked only when its full name appears in SelectedPaths exactly as stored. Nothing
        /// happens when InitalDirectories is null.
        /// </summary>
        protected override void InitializeDirectories()
        {
            if (InitalDirectories != null)
            {
                tvDirectories.Nodes.Clear();

                DirectoryInfo dInfo;
                DirectoryNode dNode;

                foreach (string directory in InitalDirectories)
                {
                    if (Directory.Exists(directory))
                    {
                        dInfo = new DirectoryInfo(directory);
                        dNode = new DirectoryNode(dInfo);

                        if (SelectedPaths.Contains(dNode.Info.FullName))
                            dNode.Checked = true;

                        tvDirectories.Nodes.Add(dNode);
                        SetNodeSystemIcon(dNode);
                    }
                }
            }
        }

        /// <summary>
        /// After the base handler runs, children with a listed path are checked. If the expanded
        /// node is itself checked, all its loaded descendants are checked too.
        /// </summary>
        protected override void tvDirectories_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            DirectoryNode dNode;
            DirectoryNode cNode;

            base.tvDirectories_BeforeExpand(sender, e);

            dNode = e.Node as DirectoryNode;

            foreach (DirectoryNode childNode in dNode.Nodes)
            {
                cNode = childNode;

                if (IsSelectedPath(cNode.Info.FullName))
                    cNode.Checked = true;
            }

            if (dNode.Checked)
            {
                CheckAllTreeViewChildNodes(dNode);
            }
        }

        /// <summary>
        /// Turns on check boxes and hooks AfterCheck; without that hook, ticks never reach
        /// SelectedPaths.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            tvDirectories.CheckBoxes = true;
            tvDirectories.AfterCheck += new TreeViewEventHandler(tvDirectories_AfterCheck);
        }

        /// <summary>
        /// Re-applies SelectedPaths to the rebuilt nodes.
        /// </summary>
        protected override void RebuildTree()
        {
            base.RebuildTree();
            UpdateSelectedPaths();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _SelectedPaths != null)
            {
                _SelectedPaths = null;
            }

            base.Dispose(disposing);
        }
    }

}
