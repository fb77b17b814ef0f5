/*
 * Builds a skinned dialog for one plug-in: a label filling the container panel with the plug-in's
 * fields one per line, and an OK button docked at the bottom that closes the dialog with an OK
 * result and also answers Enter.
 */
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// Shows what a plug-in says about itself: title, version, author, release date, web site and
    /// description.
    /// </summary>
    public class PluginDetails : SkinnedForm
    {
        public PluginDetails(PluginBase plugin)
        {
            Text = plugin.Title;
            ClientSize = new Size(360, 220);
            StartPosition = FormStartPosition.CenterParent;

            Label details = new Label();
            details.Dock = DockStyle.Fill;
            details.Padding = new Padding(8);
            // A null Version becomes an empty line instead of failing, and the empty entry leaves
            // a blank line between the web site and the description.
            details.Text = string.Join("\r\n", new string[] {
                plugin.Title,
                plugin.Version == null ? string.Empty : plugin.Version.ToString(),
                plugin.Author,
                plugin.ReleaseDate.ToShortDateString(),
                plugin.WebSite,
                string.Empty,
                plugin.Description });

            Dranefen.GUI.Button okButton = new Dranefen.GUI.Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Dock = DockStyle.Bottom;
            okButton.Size = new Size(80, 22);

            ContainerPanel.Controls.Add(details);
            ContainerPanel.Controls.Add(okButton);
            AcceptButton = okButton;
        }
    }
}
