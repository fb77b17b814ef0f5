/*
 * Controller for one auto-designer plugin type: it builds the instance by reflection and, for
 * XML-based templates, wires their events before the instance is returned.
 */
using Dranefen.Plugins.AutoDesigner;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices.AutoDesigner
{
    public class AutoDesignerPluginController : BasePluginController
    {
        public AutoDesignerPluginController(System.Type pluginType) : base(pluginType)
        {
        }

        public Dranefen.PluginsInterface.AutoDesigner.AutoDesignerPluginBase Instance
        {
            get { return BaseInstance as Dranefen.PluginsInterface.AutoDesigner.AutoDesignerPluginBase; }
        }

        protected override PluginBase CreateInstance()
        {
            // Activator needs a public parameterless constructor; a type not deriving from
            // AutoDesignerPluginBase casts to null, so null is returned.
            Dranefen.PluginsInterface.AutoDesigner.AutoDesignerPluginBase instance =
                System.Activator.CreateInstance(Type) as Dranefen.PluginsInterface.AutoDesigner.AutoDesignerPluginBase;
            if (instance is XmlBasedTemplate)
                PluginEventWiring.BindAutoDesignerEvents(instance as XmlBasedTemplate);
            return instance;
        }
    }
}
