namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Implements all abstract methods of AutoDesignerPluginBase class to simplify auto designer
	/// plugin creation.
	/// </summary>
	public abstract class CommonAutoDesignerPlugin : AutoDesignerPluginBase
	{
		#region CTORS

		public CommonAutoDesignerPlugin()
		{
		}

		public CommonAutoDesignerPlugin(PluginConfiguration configuration)
			: base(configuration)
		{
		}

		#endregion

		#region PROPERTIES

		public override bool Browsable
		{
			get
			{
				return true;
			}
		}

		public override PluginParameters DefaultParameters
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// True keeps PageTypes cached even when FillDefaultPages is called.
		/// </summary>
		public override bool IsTypesStatic
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
