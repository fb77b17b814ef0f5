namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// Base for add-ins that run with parameters: they give their default parameters, an editor for
	/// them, and the type and category they are listed under.
	/// </summary>
	public abstract class ParameterizedPluginBase : PluginBase
	{
		/// <summary>
		/// An add-in built this way has no configuration, so it is not listed among the add-ins
		/// that can be switched off.
		/// </summary>
		public ParameterizedPluginBase() : base(null)
		{
		}
		public ParameterizedPluginBase(PluginConfiguration configuration) : base(configuration)
		{
		}
		public abstract string Type { get; }
		public abstract string Category { get; }
		public abstract bool Browsable { get; }
		public abstract PluginParameters DefaultParameters { get; }
		public abstract PluginSettingsEditor CreateSettingsDialog();
	}
}
