namespace Dranefen.PluginServices
{
    /// <summary>
    /// A collection of controllers of plug-ins that are listed by their type and category.
    /// </summary>
    public class CategorizedPluginControllers : BasePluginControllers
    {
    }
}
