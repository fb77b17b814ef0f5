using System;

namespace Dranefen.GUI
{
    /// <summary>
    /// An enumeration of TreeNode selection types.
    /// </summary>
    public enum SelectionTypes
    {
        /// <summary>
        /// You can select only one TreeNode at a time in the TreeView.
        /// </summary>
        Single,
        /// <summary>
        /// You can select a range of TreeNode's, clicking a node and then shift-clicking 
        /// another that will select those two as well as all nodes between.
        /// </summary>
        Range,
        /// <summary>
        /// You can select multiple nodes but these nodes may not be all in a single range 
        /// so clicks are made using ctrl-clicking to select multiple nodes.
        /// </summary>
        Multiple,
        /// <summary>
        /// You can use shift-click or ctrl-click to select multiple nodes in this style.
        /// </summary>
        MultipleRange,
        /// <summary>
        /// No Selection Style, don't select any nodes at all.
        /// </summary>
        None
    }
}
