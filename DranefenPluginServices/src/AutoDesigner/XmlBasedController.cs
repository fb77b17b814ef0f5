using System;
using System.Xml;
using Dranefen.PluginsInterface;
using Dranefen.Plugins.AutoDesigner;

namespace Dranefen.PluginServices.AutoDesigner
{
	public class XmlBasedController : AutoDesignerPluginController
	{
		/// <summary>
		/// The extension of the template source files that are loaded from the plug-in folder.
		/// </summary>
		public const string XmlBasedPluginExtension = "xml";

		private string sourceFile;
		private Guid guid;
		private string key;
		private string pluginVersion;

		public XmlBasedController(string sourceFile) : base(typeof(Dranefen.Plugins.AutoDesigner.XmlBasedTemplate))
		{
			this.sourceFile = sourceFile;
			this.LoadSourceFile(sourceFile);
		}

		public string SourceFile
		{
			get
			{
				return this.sourceFile;
			}
		}

		private void LoadSourceFile(string sourceFile)
		{
			XmlDocument doc = new XmlDocument();
			// No resolver, so external DTDs and entities in the source file are never fetched
			// while loading.
			doc.XmlResolver = null;
			doc.Load(sourceFile);

			XmlNode xnTemplateSource = doc.SelectSingleNode("/Dranefen/TemplateSource");
			if(xnTemplateSource != null)
			{
				// Version and Guid are required: a missing attribute throws NullReferenceException
				// and a malformed Guid throws FormatException, so the controller is never built.
				this.pluginVersion = xnTemplateSource.Attributes["Version"].Value;
				this.guid = new Guid(xnTemplateSource.Attributes["Guid"].Value);
				// Key is optional and stays null when absent.
				XmlAttribute attrKey = xnTemplateSource.Attributes["Key"];
				if(attrKey != null)
					this.key = attrKey.Value;
			}
			else
			{
				throw new Exception(string.Format("{0} Could not be loaded. If this is a source file it should contain the TemplateSource element.",sourceFile));
			}

			// The document is only needed for the header values; the template reloads the file
			// itself from sourceFile.
			doc = null;
		}

		protected override PluginBase CreateInstance()
		{
			// The template is built from the file path, with its configuration named after the GUID
			// read above, so LoadSourceFile must run before any instance is created.
			Dranefen.Plugins.AutoDesigner.XmlBasedTemplate xmlInstance = Activator.CreateInstance(typeof(Dranefen.Plugins.AutoDesigner.XmlBasedTemplate), new object[]{this.sourceFile, this.guid.ToString()}) as Dranefen.Plugins.AutoDesigner.XmlBasedTemplate;
			PluginEventWiring.BindAutoDesignerEvents(xmlInstance);
			return xmlInstance;
		}

		public override Guid PluginGuid
		{
			get
			{
				return this.guid;
			}
		}

		public override string Key
		{
			get
			{
				return this.key;
			}
		}
	}
}
