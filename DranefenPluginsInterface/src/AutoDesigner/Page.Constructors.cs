namespace Dranefen.PluginsInterface.AutoDesigner
{
	public partial class Page
	{
		/// <summary>
		/// Creates a page with no type, no title and no layers, used to hold a place in a container.
		/// </summary>
		public Page()
			: this(null, null, false, false, new LayersContainer(), false)
		{
		}

		/// <summary>
		/// Creates a page that is not flipped and is not invalidated on configuration change.
		/// </summary>
		public Page(PageType type, string title, LayersContainer layers)
			: this(type, title, false, false, layers, false)
		{
		}

		/// <summary>
		/// Creates a page that is not flipped.
		/// </summary>
		public Page(PageType type, string title, LayersContainer layers, bool invalidateOnConfigurationChange)
			: this(type, title, false, false, layers, invalidateOnConfigurationChange)
		{
		}
	}
}
