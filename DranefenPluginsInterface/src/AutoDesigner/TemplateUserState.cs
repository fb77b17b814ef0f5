using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Dranefen.PluginsInterface;
using System.Collections.Generic;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	///Like UserParameters, this class keeps track of the settings associated with this plugin, specifically
	/// the necessary info about layers.
	/// </summary>
	public sealed class TemplateUserState:IXmlSerializable
	{		
		private Guid pluginGuid;
		private Dictionary<string, ItemConfiguration> configurations = new Dictionary<string, ItemConfiguration>();

		public TemplateUserState()
		{
			
		}

		/// <summary>
		/// Only layers marked Configurable are kept, keyed by layer name; a null container gives an
		/// empty set. A duplicate key makes Add throw.
		/// </summary>
		public TemplateUserState(Guid pluginGuid, LayersContainer layers)
		{
			if(layers != null)foreach(KeyValuePair<string, Layer> item in layers)
			{
				if(!item.Value.Configurable)continue;
				configurations.Add(item.Key, item.Value.Configuration);
			}
			this.pluginGuid = pluginGuid;
		}
		
		#region Properties

		public Dictionary<string, ItemConfiguration> itemConfigurations{get{return this.configurations;}}
		public Guid PluginGuid{get{return pluginGuid;}}

		#endregion

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			reader.Read();
			// PluginGuid must come first, before ItemConfigurations, matching the order WriteXml
			// uses.
			this.pluginGuid = new Guid(reader.ReadElementString("PluginGuid"));
			bool noItems = reader.IsEmptyElement;
			reader.ReadStartElement("ItemConfigurations");
			// Each entry is read until the closing ItemConfigurations tag; that end tag and the
			// enclosing element's end tag are then consumed.
			while(!noItems && reader.NodeType != XmlNodeType.EndElement)
			{
				string itemName = reader.GetAttribute("ItemName");
				string namespc = reader.GetAttribute("Namespace");
				string className = reader.GetAttribute("ClassName");
				reader.ReadStartElement("ITEM_CONFIGURATION");
				// The type is looked up from the saved namespace and class name in all loaded
				// assemblies.
				System.Type configType = FindType(string.Format("{0}.{1}", namespc, className));
				// A type that cannot be found is rejected before the XmlSerializer constructor.
				if(configType == null || !typeof(ItemConfiguration).IsAssignableFrom(configType))
					throw new InvalidOperationException(string.Format("The type {0}.{1} is not an item configuration type.", namespc, className));
				XmlSerializer serializer = new XmlSerializer(configType);
				ItemConfiguration config = serializer.Deserialize(reader) as ItemConfiguration;
				// Entries are added to the dictionary built at construction, so reading into an
				// instance that already holds a name throws on the duplicate.
				configurations.Add(itemName, config);
				reader.ReadEndElement();
			}
			if(!noItems) reader.ReadEndElement();
			reader.ReadEndElement();
		}

		private static System.Type FindType(string fullName)
		{
			System.Type found = System.Type.GetType(fullName);
			if(found != null) return found;
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = assembly.GetType(fullName);
				if(found != null) return found;
			}
			return null;
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			writer.WriteElementString("PluginGuid", pluginGuid.ToString());
			writer.WriteStartElement("ItemConfigurations");
			foreach(KeyValuePair<string, ItemConfiguration> config in configurations)
			{
				// Null configurations are dropped, so a round trip loses those keys.
				if(config.Value == null)continue;
				writer.WriteStartElement("ITEM_CONFIGURATION");
				writer.WriteAttributeString("ItemName", config.Key);
				// Namespace and class name are stored so ReadXml can rebuild the concrete
				// ItemConfiguration subtype.
				writer.WriteAttributeString("Namespace", config.Value.GetType().Namespace);
				writer.WriteAttributeString("ClassName", config.Value.GetType().Name);
				XmlSerializer sserializer = new XmlSerializer(config.Value.GetType());
				sserializer.Serialize(writer, config.Value);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion
	}
}
