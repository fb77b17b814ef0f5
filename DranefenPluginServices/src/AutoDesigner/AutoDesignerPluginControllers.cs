/*
 * Collects auto-designer plugin controllers and adds XML-defined plugins read from disk to those
 * built from types. A folder scan hands each matching file to the single-file loader, which skips
 * a plugin whose GUID is already registered.
 */
using System.IO;
using Dranefen.Plugins.AutoDesigner;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices.AutoDesigner
{
    public class AutoDesignerPluginControllers : CategorizedPluginControllers
    {
        public void LoadXmlBasedPluginsFromPath(string path)
        {
            try
            {
                // Only the top level of path is searched; if listing fails, the empty catch ends
                // the scan with nothing loaded.
                string[] sourceFiles = Directory.GetFiles(path, "*." + XmlBasedController.XmlBasedPluginExtension);
                foreach (string sourceFile in sourceFiles)
                    LoadXmlBasedPluginFromFile(sourceFile);
            }
            catch
            {
            }
        }

        public void LoadXmlBasedPluginFromFile(string sourceXmlFile)
        {
            try
            {
                XmlBasedController controller = new XmlBasedController(sourceXmlFile);

                // When GUIDs repeat, the first controller loaded is kept; an exception while
                // building it skips only this file.
                if (controller != null && GetControllerByGuid(controller.PluginGuid) == null)
                    Add(controller);
            }
            catch
            {
            }
        }

        protected override BaseController CreateController(System.Type pluginType)
        {
            if (pluginType == typeof (XmlBasedTemplate))
                return null;

            return new AutoDesignerPluginController(pluginType);
        }
    }
}
