namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// The image a new layer starts as a copy of: the image as it was before the effect, the image
	/// as it is now, or the current layer A.
	/// </summary>
	public enum InputSurface
	{
		BaseImage,
		ActiveImage,
		LayerA
	}
}
