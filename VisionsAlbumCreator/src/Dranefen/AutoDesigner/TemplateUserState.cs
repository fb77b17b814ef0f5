/*
 * Saves and restores a user's template state (the chosen auto-designer plugin, its parameters and
 * its pages) as XML through IXmlSerializable. Load and Save wrap an XmlSerializer around a file,
 * and that serializer calls WriteXml and ReadXml, which must agree on a fixed order: a version
 * attribute, the plugin guid, the params element, then the pages. ReadXml finds the plugin by
 * guid, lets it rebuild its page types from the stored parameters, then recreates each page by
 * type id and puts back per-layer visibility and configuration. Copied pages are stored as the
 * index of their source and are resolved only after every page has been read.
 */
using System;
using System.Collections.Generic;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginServices.AutoDesigner;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Globalization;
using Dranefen.PluginServices;

namespace Dranefen.AutoDesigner
{
   public sealed class TemplateUserState : IXmlSerializable
   {
      Guid pluginGuid;
      PluginParameters pluginParams;
      private PagesContainer pages;
      /// <summary>
      /// XmlSerializer needs a public parameterless constructor; ReadXml fills the fields
      /// afterwards.
      /// </summary>
      public TemplateUserState() { }

      public TemplateUserState(Guid pluginGuid, PluginParameters pluginParams, PagesContainer pages)
      {
         this.pages = pages;
         this.pluginGuid = pluginGuid;
         this.pluginParams = pluginParams;
      }

      public Guid PluginGuid
      {
         get { return pluginGuid; }
      }

      public PluginParameters PluginParams
      {
         get { return pluginParams; }
      }

      public PagesContainer Pages
      {
         get { return pages; }
      }

      /// <summary>
      /// No schema is offered, so reading depends entirely on the element order that WriteXml
      /// produces.
      /// </summary>
      public XmlSchema GetSchema()
      {
         return null;
      }


      public void ReadXml(XmlReader reader)
      {
         Version version = new Version(reader.GetAttribute(XmlIds.ATTR_VERSION));
         if (version < MinimumConfigurationVersion)
         {
            throw new PluginDesignerException();
         }
         // Moves past the root start tag so the reader sits on the plugin guid element.
         reader.Read();

         pluginGuid = new Guid(reader.ReadElementString(XmlIds.ELM_PLUGINGUID));
         // The plugin must be registered under the stored guid; its instance supplies the page
         // types and generates the pages below.
         AutoDesignerPluginController plugin = PluginsManager.AutoDesignerPlugins[pluginGuid] as AutoDesignerPluginController;

         AutoDesignerPluginBase plugInstance = plugin.Instance;

         // Stays null when the file has no parameters, so the plugin's defaults are used for
         // FillDefaultPages further down.
         pluginParams = null;

         // The reader now sits on the params start tag, whose attributes say whether parameters
         // follow and what their type is.
         bool hasParameters = bool.Parse(reader.GetAttribute(XmlIds.ATTR_HASPARAMETERS));
         if (hasParameters)
         {
            string paramsTypeGUID = reader.GetAttribute(XmlIds.ATTR_PARAMSTYPEGUID);
            Type paramsType = PluginsManager.AutoDesignerTemplateParameters[new Guid(paramsTypeGUID)].Type;
            // Steps inside params so Deserialize starts on the parameters element; ReadEndElement
            // then closes params.
            reader.ReadStartElement(XmlIds.ELM_PARAMS);
            XmlSerializer ser = new XmlSerializer(paramsType);
            pluginParams = ser.Deserialize(reader) as PluginParameters;
            reader.ReadEndElement();
            ser = null;
         }
         else
         {
            // Without parameters the params element has no content and is consumed as an empty
            // string.
            reader.ReadElementString(XmlIds.ELM_PARAMS);
         }

         // The template builds its page types from its parameters, so they are applied before
         // the pages are generated again.
         plugInstance.FillDefaultPages(new PagesContainer(), pluginParams ?? plugInstance.DefaultParameters);

         // Copies are recorded here and resolved after the loop, because a copy's source page may
         // not have been built yet.
         List<PendingCopy> copyPagesOf = new List<PendingCopy>();

         pages = new PagesContainer();

         reader.ReadStartElement(XmlIds.ELM_PAGES);


         // Each pass reads one page element; the loop stops at the closing pages tag.
         while (reader.NodeType != XmlNodeType.EndElement)
         {
            string pageTypeID = reader.GetAttribute(XmlIds.ATTR_PAGETYPE);
            string title = reader.GetAttribute(XmlIds.ATTR_TITLE);
            bool flipVert = bool.Parse(reader.GetAttribute(XmlIds.ATTR_FLIPVERT));
            bool flipHorz = bool.Parse(reader.GetAttribute(XmlIds.ATTR_FLIPHORZ));

            // A copy page has no layer children, only the index of the page it copies.
            bool isCopy = bool.Parse(reader.GetAttribute(XmlIds.ATTR_ISCOPY));
            if (!isCopy)
            {
               reader.ReadStartElement(XmlIds.ELM_PAGE);
               // The page is regenerated from the plugin's page type, so its layers come from that
               // type and only the saved layer state is put back onto them.
               Page pg = plugInstance.GenerateCustomPage(plugInstance.PageTypes[pageTypeID]);
               pg.FlipHorizontally = flipHorz;
               pg.FlipVertically = flipVert;
               if (!String.IsNullOrEmpty(title))
               {
                  pg.Title = title;
               }
               pages.AddPage(pg);

               // Each child is one layer item keyed by layer name; the loop ends at the page's
               // closing tag.
               while (reader.NodeType != XmlNodeType.EndElement)
               {
                  string key = reader.GetAttribute(XmlIds.ATTR_LAYER);
                  bool visible = bool.Parse(reader.GetAttribute(XmlIds.ATTR_VISIBLE));
                  bool hasConfig = bool.Parse(reader.GetAttribute(XmlIds.ATTR_HASCFG));

                  if (hasConfig)
                  {
                     string layerCfgType = reader.GetAttribute(XmlIds.ATTR_LAYERTYPE);

                     reader.ReadStartElement(XmlIds.ELM_IELM);

                     // The configuration type is looked up by the type GUID that WriteXml stores
                     // in the layer-type attribute.
                     Type layerConfigType = PluginsManager.AutoDesignerConfigItems[new Guid(layerCfgType)].Type;
                     if (layerConfigType == null)
                     {
                        throw new NullReferenceException(Messages.EXL_LayerConfigurationNull);
                     }
                     XmlSerializer ser = new XmlSerializer(layerConfigType);
                     ItemConfiguration cfg = ser.Deserialize(reader) as ItemConfiguration;
                     pg.Layers[key].Configuration = cfg;
                     // Deserialize consumed the configuration's end tag, so this closes the item.
                     reader.ReadEndElement();
                  }
                  else
                  {
                     // An item without configuration is written as an empty element, so reading
                     // its start tag consumes all of it.
                     reader.ReadStartElement(XmlIds.ELM_IELM);
                  }
                  pg.Layers[key].Visible = visible;
               }

               reader.ReadEndElement();
            }
            else
            {
               int copyIdx = int.Parse(reader.GetAttribute(XmlIds.ATTR_COPYIDX), CultureInfo.InvariantCulture);
               reader.ReadStartElement(XmlIds.ELM_PAGE);
               // The placeholder keeps page positions equal to the file's order until the copies
               // are filled in.
               pages.AddPage(Page.Empty);
               // For example, a third page copying the first is recorded as target 2, source 0,
               // with its saved title.
               copyPagesOf.Add(new PendingCopy(pages.Count - 1, copyIdx, title));
            }

         }

         foreach (PendingCopy x in copyPagesOf)
         {
            // The placeholder is replaced by a CopyPage wrapping whatever page now sits at the
            // source index.
            pages[x.targetIndex] = new CopyPage(pages[x.sourceIndex]);
            if (!String.IsNullOrEmpty(x.title))
            {
               pages[x.targetIndex].Title = x.title;
            }

         }


         reader.ReadEndElement();
      }

      public void WriteXml(XmlWriter writer)
      {
         // The version goes on the root element, which the serializer has already opened.
         writer.WriteAttributeString(XmlIds.ATTR_VERSION, ConfigurationVersion.ToString());

         writer.WriteElementString(XmlIds.ELM_PLUGINGUID, pluginGuid.ToString());

         writer.WriteStartElement(XmlIds.ELM_PARAMS);

         // bool.ToString writes "True" or "False", and ReadXml reads these back with bool.Parse.
         writer.WriteAttributeString(XmlIds.ATTR_HASPARAMETERS, (pluginParams != null).ToString());
         if (pluginParams != null)
         {
            // ReadXml looks this type GUID up in AutoDesignerTemplateParameters to pick the
            // deserializer type.
            writer.WriteAttributeString(XmlIds.ATTR_PARAMSTYPEGUID, pluginParams.GetType().GUID.ToString());
            XmlSerializer paramsSer = new XmlSerializer(pluginParams.GetType());
            paramsSer.Serialize(writer, pluginParams);
         }


         writer.WriteEndElement();

         writer.WriteStartElement(XmlIds.ELM_PAGES);

         foreach (Page pg in pages)
         {
            writer.WriteStartElement(XmlIds.ELM_PAGE);

            writer.WriteAttributeString(XmlIds.ATTR_PAGETYPE, pg.Type.Id);
            writer.WriteAttributeString(XmlIds.ATTR_TITLE, pg.Title);
            writer.WriteAttributeString(XmlIds.ATTR_FLIPVERT, pg.FlipVertically.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(XmlIds.ATTR_FLIPHORZ, pg.FlipHorizontally.ToString(CultureInfo.InvariantCulture));
            // For copy pages no layers are written, only the source index added below.
            writer.WriteAttributeString(XmlIds.ATTR_ISCOPY, (pg is CopyPage).ToString());
            if (!(pg is CopyPage))
            {
               foreach (KeyValuePair<string, Layer> l in pg.Layers)
               {
                  // A ConfigurationLink is not written; such a layer is saved as having no
                  // configuration, like a layer whose configuration is null.
                  bool hasConfig = (l.Value.Configuration != null
                                    && !(l.Value.Configuration is ConfigurationLink));
                  writer.WriteStartElement(XmlIds.ELM_IELM);
                  writer.WriteAttributeString(XmlIds.ATTR_LAYER, l.Key);
                  writer.WriteAttributeString(XmlIds.ATTR_VISIBLE, l.Value.Visible.ToString(CultureInfo.InvariantCulture));
                  writer.WriteAttributeString(XmlIds.ATTR_HASCFG, hasConfig.ToString(CultureInfo.InvariantCulture));

                  if (hasConfig)
                  {

                     writer.WriteAttributeString(XmlIds.ATTR_LAYERTYPE, l.Value.Configuration.GetType().GUID.ToString());
                     XmlSerializer layerConfigSer = new XmlSerializer(l.Value.Configuration.GetType());
                     layerConfigSer.Serialize(writer, l.Value.Configuration);
                  }

                  writer.WriteEndElement();
               }
            }
            else
            {
               // The source's position in pages is stored; ReadXml turns it back into a CopyPage
               // once every page exists.
               writer.WriteAttributeString(XmlIds.ATTR_COPYIDX, pages.IndexOf((pg as CopyPage).CopyOf).ToString());
            }

            writer.WriteEndElement();

         }
         writer.WriteEndElement();
      }


      /// <summary>
      /// Returns null if the file deserializes to another type; the stream is closed even when
      /// reading throws, and the exception still reaches the caller.
      /// </summary>
      public static TemplateUserState Load(string filename)
      {
         FileStream fs = null;
         TemplateUserState cfg = null;
         XmlSerializer ser;
         try
         {
            ser = new XmlSerializer(typeof(TemplateUserState));
            fs = File.OpenRead(filename);
            cfg = ser.Deserialize(fs) as TemplateUserState;


         }
         finally
         {
            if (fs != null)
            {
               fs.Close();
            }
            ser = null;
         }
         return cfg;
      }

      /// <summary>
      /// File.Create has already replaced any file of this name, so when serializing fails the
      /// partial file is closed and deleted before rethrowing, leaving no file at that path.
      /// </summary>
      public void Save(string filename)
      {
         XmlSerializer ser = null;
         FileStream fs = null;
         try
         {
            ser = new XmlSerializer(typeof(TemplateUserState));
            fs = File.Create(filename);
            ser.Serialize(fs, this);
         }
         catch
         {
            if (fs != null)
            {
               fs.Close();
               // Cleared so the finally block does not close the stream a second time.
               fs = null;
            }
            if (File.Exists(filename))
            {
               File.Delete(filename);
            }
            //throw the exception on to the outside
            throw;
         }
         finally
         {
            if (fs != null)
            {
               fs.Close();
            }
            ser = null;
         }
      }

      private static readonly Version currentConfigurationVersion = new Version(1, 0, 0, 0);
      private static readonly Version minimumConfigurationVersion = new Version(1, 0, 0, 0);
      public Version ConfigurationVersion
      {
         get { return currentConfigurationVersion; }
      }

      public Version MinimumConfigurationVersion
      {
         get { return minimumConfigurationVersion; }
      }

      /// <summary>
      /// Links a placeholder's position to its source page's position and keeps the title to set
      /// once the copy is made.
      /// </summary>
      private sealed class PendingCopy
      {
         public int targetIndex;
         public int sourceIndex;
         public string title;
         public PendingCopy(int pageIndex, int copyPageIndex, string title)
         {
            targetIndex = pageIndex;
            sourceIndex = copyPageIndex;
            this.title = title;
         }
      }
   }
}
