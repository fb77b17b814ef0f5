using System.Collections.Generic;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents a collection of <see cref="PageType"/> objects.
	/// </summary>
	public class PageTypesCollection : IEnumerable<PageType>
	{
		/// <summary>
		/// Adds a page type to the collection.
		/// </summary>
		/// <param name="type">The page type to add.</param>
		public void AddType(PageType type)
		{
			// The dictionary is updated first, so a duplicate or null Id throws before the list
			// changes, and the two stay in step.
			dictionary.Add(type.Id, type);
			list.Add(type);
		}

		/// <summary>
		/// Clears the collection.
		/// </summary>
		public void Clear()
		{
			// Both stores are cleared together so that id lookups and index lookups keep matching.
			list.Clear();
			dictionary.Clear();
		}

		/// <summary>
		/// Gets a page type by its identifier.
		/// </summary>
		public PageType this[string typeId]
		{
			// This throws KeyNotFoundException for an unknown id.
			get { return dictionary[typeId]; }
		}

		/// <summary>
		/// Gets a page type by its index.
		/// </summary>
		public PageType this[int index]
		{
			get { return list[index]; }
		}

		#region IEnumerable<PageType> Members

		IEnumerator<PageType> IEnumerable<PageType>.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		private Dictionary<string, PageType> dictionary = new Dictionary<string,PageType>();
		private List<PageType> list = new List<PageType>();
	}
}
