using System.Xml;
using Dranefen.Plugins.AutoDesigner;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// An item or item configuration that reads its own settings from its node in an XML template.
	/// </summary>
	public interface IXmlParsableItem
	{
		void ParseItem(XmlBasedTemplate template, XmlNode node);
	}
}
