namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// Parameters holding sizes in pixels, which can give a copy of themselves for an image scaled
	/// by a factor.
	/// </summary>
	public interface IParameterScalable
	{
		PluginParameters Scale(double scalingFactor);
	}
}
