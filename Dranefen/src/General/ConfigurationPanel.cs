using System.Windows.Forms;

namespace Dranefen.General
{
    /// <summary>
    /// Represents a configuration panel used in configuration dialogs for extensions.
    /// </summary>
    public class ConfigurationPanel : UserControl
    {
        /// <summary>
        /// Instructs the control to update its contents as needed.
        /// </summary>
        public virtual void UpdateConfigurationPanel()
        {
            // No content update needed
        }

        /// <summary>
        /// Gets the title of the configuration panel.
        /// </summary>
        public virtual string Title => string.Empty;

        /// <summary>
        /// Gets the brief description of the configuration panel.
        /// </summary>
        public virtual string Description => string.Empty;
    }
}
