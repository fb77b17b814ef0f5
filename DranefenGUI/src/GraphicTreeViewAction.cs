using System;

namespace Dranefen.GUI
{
	/// <summary>
	/// Specifies flags that describe mouse actions relative to the <see cref="GraphicTreeView">GraphicTreeView</see>
	/// </summary>
	public enum GraphicTreeViewAction
	{
		/// <summary>
		/// Action not yet defined.
		/// </summary>
		Unknown,
		/// <summary>
		/// The node is being collasped.
		/// </summary>
		Collapse,
		/// <summary>
		/// The node is being expanded.
		/// </summary>
		Expand,
		/// <summary>
		/// The selection is changing.
		/// </summary>
		Select,
		/// <summary>
		/// The node is being deselected.
		/// </summary>
		Deselect,
		/// <summary>
		/// The Node ContextMenuStrip is being showed.
		/// </summary>
		NodeContextMenuStripShow,
		/// <summary>
		/// The General ContextMenuStrip is being showed.
		/// </summary>
		GeneralContextMenuStripShow
	}
}
