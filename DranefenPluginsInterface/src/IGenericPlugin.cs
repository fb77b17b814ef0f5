namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// An add-in that can read its parameters from name and value pairs.
	/// </summary>
	public interface IGenericPlugin
	{
		PluginParameters ConvertGenericParameters(GenericParameters parameters);
	}
}
