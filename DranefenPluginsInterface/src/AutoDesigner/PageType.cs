namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents a page type with title and description.
	/// </summary>
	public sealed class PageType
	{
		/// <summary>
		/// Creates a new page type descriptor with given title and description.
		/// </summary>
		/// <param name="id">The page type identifier.</param>
		/// <param name="friendlyName">The friendly name of the page type.</param>
		/// <param name="description">The description of the page type.</param>
		public PageType(string id, string friendlyName, string description)
		{
			// Id serves as the lookup key in PageTypesCollection. It must therefore be unique
			// there and non-null.
			m_Id = id;
			m_FriendlyName = friendlyName;
			m_Description = description;
		}

		/// <summary>
		/// Gets the identifier of the page type.
		/// </summary>
		public string Id
		{
			get { return m_Id; }
		}

		/// <summary>
		/// Gets the friendly name of the page.
		/// </summary>
		public string FriendlyName
		{
			get { return m_FriendlyName; }
		}

		/// <summary>
		/// Gets the description of the page type.
		/// </summary>
		public string Description
		{
			get { return m_Description; }
		}

		/// <summary>
		/// Retrieves the friendly name of the page type.
		/// </summary>
		/// <returns>The friendly name.</returns>
		public override string ToString()
		{
			// This returns the friendly name, which is presumably what list controls show.
			return m_FriendlyName;
		}

		private string m_Id;
		private string m_FriendlyName;
		private string m_Description;
	}
}
