using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// Represents a collection of currently selected GraphicTreeNodes.
	/// </summary>
	public sealed class GraphicTreeNodeSelectionCollection :
		IEnumerable<GraphicTreeNode>
	{
		/// <summary>
		/// Internal so the owning tree can add and remove nodes while outside callers only read;
		/// the order of this list is the order of indexing and enumeration.
		/// </summary>
		internal List<GraphicTreeNode> innerList = new List<GraphicTreeNode>();

		/// <summary>
		/// Returns an enumerator that can iterate through the list of
		/// GraphicTreeNodes.
		/// </summary>
		/// <returns>
		/// An enumerator that can iterate through the list of GraphicTreeNodes.
		/// </returns>
		public IEnumerator<GraphicTreeNode> GetEnumerator()
		{
			// This returns the list's own enumerator, so changing the selection during a foreach
			// throws InvalidOperationException.
			return innerList.GetEnumerator();
		}

		/// <summary>
		/// Gets a GraphicTreeNode at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the GraphicTreeNode to
		/// locate in the collection.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/>
		/// is less than zero. -or- <paramref name="index"/> is equal to or
		/// greater than the number of items in the collection.</exception>
		/// <returns>
		/// The GraphicTreeNode at the specified index.
		/// </returns>
		public GraphicTreeNode this[int index]
		{
			// Out-of-range indexes throw ArgumentOutOfRangeException from the list itself.
			get { return innerList[index]; }
		}

		/// <summary>
		/// Determines whether a GraphicTreeNode object is in the collection.
		/// </summary>
		/// <param name="node">The GraphicTreeNode to locate in the collection.</param>
		/// <returns>
		/// <c>true</c> if the GraphicTreeNode is found in the collection,
		/// otherwise <c>false</c>.
		/// </returns>
		public bool Contains(GraphicTreeNode node)
		{
			// Uses the list's equality check and walks the whole list, so cost grows with the
			// number of selected nodes.
			return innerList.Contains(node);
		}

		/// <summary>
		/// The number of GraphicTreeNodes in the collection.
		/// </summary>
		/// <returns>
		/// The number of GraphicTreeNodes in the collection.
		/// </returns>
		public int Count
		{
			get { return innerList.Count; }
		}

		/// <summary>
		/// Returns a non-generic enumerator that can iterate through the list of
		/// GraphicTreeNodes.
		/// </summary>
		/// <returns>
		/// An enumerator that can iterate through the list of GraphicTreeNodes.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Shares the generic enumerator so both interfaces see the same order.
			return innerList.GetEnumerator();
		}
	}
}
