namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// A step that makes the following filters work on layer A instead of the image, or back.
	/// </summary>
	public class SwitchActiveLayer
	{
	}
}
