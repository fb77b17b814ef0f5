namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// What the user set for a layer's item, such as the photo file or the text. Derived classes
	/// keep a public parameterless constructor, so that saved designs can be read back.
	/// </summary>
	public abstract class ItemConfiguration
	{
		public abstract ItemConfiguration Clone();
	}
}
