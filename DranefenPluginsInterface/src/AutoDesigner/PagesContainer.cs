using System;
using System.Collections.Generic;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Provides a container for <see cref="Page"/> objects for the
	/// <see cref="Template"/> object.
	/// </summary>
	/// <remarks>Pages are allowed to change after the container has been populated.
	/// This container is not thread safe.</remarks>
	public sealed class PagesContainer : IEnumerable<Page>
	{
		#region Public Methods

		/// <summary>
		/// Adds a page to the collection, at the end.
		/// </summary>
		/// <param name="page">The page to add to the collection.</param>
		public void AddPage(Page page)
		{
			items.Add(page);
		}

		/// <summary>
		/// Inserts a page into the collection at a specified index.
		/// </summary>
		/// <param name="page">The page to add to the collection.</param>
		/// <param name="index">The zero-based index at which page should be added.</param>
		public void InsertPageBefore(Page page, int index)
		{
			items.Insert(index, page);
		}

		/// <summary>
		/// Inserts a page into the collection before a given page.
		/// </summary>
		/// <param name="page">The page to insert.</param>
		/// <param name="beforePage">The existing page that will be pushed forward by the new page.</param>
		public void InsertPageBefore(Page page, Page beforePage)
		{
			// If beforePage is absent, IndexOf returns -1, and Insert throws
			// ArgumentOutOfRangeException.
			items.Insert(items.IndexOf(beforePage), page);
		}

		/// <summary>
		/// Inserts a page into the collection after a given page.
		/// </summary>
		/// <param name="page">The page to insert.</param>
		/// <param name="afterPage">The previous page that the new page will follow.</param>
		public void InsertPageAfter(Page page, Page afterPage)
		{
			// If afterPage is absent, IndexOf + 1 is 0, so the page is inserted at the front
			// instead of failing.
			items.Insert(items.IndexOf(afterPage) + 1, page);
		}

		/// <summary>
		/// Inserts a page into the collection after a given page specified by the index.
		/// </summary>
		/// <param name="page">The page to insert.</param>
		/// <param name="index">The zero-based index of the new page's predecesor.</param>
		public void InsertPageAfter(Page page, int index)
		{
			// The index is clamped to the end of the list. For example, index 10 with 3 pages
			// inserts at position 3. A negative index below -1 still throws.
			items.Insert(Math.Min(index + 1, items.Count), page);
		}

		/// <summary>
		/// Removes a page from the collection.
		/// </summary>
		/// <param name="page">The page to remove.</param>
		public void RemovePage(Page page)
		{
			// The removal result is discarded, so removing a page that is not in the container
			// does nothing.
			bool result = items.Remove(page);
		}
		
		/// <summary>
		/// Swaps two pages inside the collection.
		/// </summary>
		/// <param name="x">The first page.</param>
		/// <param name="y">The second page.</param>
		public void Swap(Page x, Page y)
		{
			// Both pages must be present. If either is missing, its index is -1, and the indexer
			// throws.
			int xIndex = items.IndexOf(x);
			int yIndex = items.IndexOf(y);
			Page temp = items[xIndex];
			items[xIndex] = items[yIndex];
			// Swapping a page with itself leaves the list unchanged.
			items[yIndex] = temp;
		}

		/// <summary>
		/// Retrieves the enumerator for the collection.
		/// </summary>
		/// <returns>A collection enumerator.</returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion

		#region IEnumerable<Page> Members
		IEnumerator<Page> IEnumerable<Page>.GetEnumerator()
		{
			return items.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Retrieves or sets a page by its index.
		/// </summary>
		public Page this[int index]
		{
			get { return items[index]; }
			// Setting an entry replaces the page at that position without any check for duplicates
			// or null.
			set { items[index] = value; }
		}

		/// <summary>
		/// Gets the index of the specified page, or -1 if not found.
		/// </summary>
		/// <param name="page">The page to look for.</param>
		/// <returns>The zero-based index of the page, or -1.</returns>
		public int IndexOf(Page page)
		{
			return items.IndexOf(page);
		}

		/// <summary>
		/// Retrieves the number of pages in the container.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		private List<Page> items = new List<Page>();
	}
}
