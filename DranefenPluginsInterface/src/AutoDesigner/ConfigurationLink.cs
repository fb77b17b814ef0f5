using System;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents a link between layers - different layers (or better say their configurations)
	/// may use the same configuration, so only one instance of this configuration is used.
	/// This ConfigurationLink class serves for this - instead of duplicating the configuration
	/// in XML, link is generated in XML.
	/// </summary>
	public class ConfigurationLink : ItemConfiguration
	{
		private Layer ownerLayer;

		/// <summary>
		/// Stores the layer rather than a configuration object, so Link always reflects that
		/// layer's current Configuration.
		/// </summary>
		public ConfigurationLink(Layer ownerLayer)
		{
			if (ownerLayer == null)
				throw new ArgumentNullException("You can not create instance of ConfigurationLink without link.");

			this.ownerLayer = ownerLayer;
		}
		
		/// <summary>
		/// Gets the configuration of the layer to which is this instance linked.
		/// </summary>
		public ItemConfiguration Link
		{
			// This returns whatever is live right now, possibly null; if that is itself a
			// ConfigurationLink, it is not followed any further.
			get { return this.ownerLayer.Configuration; }
		}

		public override ItemConfiguration Clone()
		{
			// Cloning links to the same owner layer and copies no configuration data.
			return new ConfigurationLink(this.ownerLayer);
		}
	}
}
