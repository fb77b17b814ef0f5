namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Something a layer draws, such as a photo or a text, according to the layer's configuration.
	/// </summary>
	public abstract class Item
	{
		/// <summary>
		/// Creates the editor in which the user sets the layer's configuration.
		/// </summary>
		public abstract ItemConfigurationEditor CreateConfigurationEditor();

		/// <summary>
		/// Draws the item for a page and gives back the drawn bitmap with the point where it goes on
		/// the page.
		/// </summary>
		public abstract TargetSurface Draw(Page ownerPage, ItemConfiguration config, TemplateGlobalParameters templateParams, ProcessParameters processParams);
	}
}
