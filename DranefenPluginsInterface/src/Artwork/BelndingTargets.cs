namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// What a finished layer is blended onto: the image (layer A onto it) or layer A (layer B onto
	/// it).
	/// </summary>
	public enum BelndingTargets
	{
		ActiveImage,
		/// <summary>
		/// The image being processed; the same target as ActiveImage.
		/// </summary>
		CurrentImage = ActiveImage,
		LayerA
	}
}
