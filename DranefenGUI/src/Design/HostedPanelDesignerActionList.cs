using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Dranefen.GUI.Editors;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// The smart tag of a HostedPanel: picks the panel its host shows.
	/// </summary>
	public class HostedPanelDesignerActionList : DesignerActionList
	{
		private HostedPanel hostedPanel;

		public HostedPanelDesignerActionList(HostedPanel hostedPanel) : base(hostedPanel)
		{
			this.hostedPanel = hostedPanel;
		}

		/// <summary>
		/// Gets the panel the smart tag belongs to.
		/// </summary>
		public HostedPanel HostedPanel
		{
			get { return hostedPanel; }
		}

		/// <summary>
		/// Gets or sets the panel the host shows.
		/// </summary>
		[Editor(typeof(HostedPanelsEditor), typeof(UITypeEditor))]
		public HostedPanel SelectedPanel
		{
			get { return hostedPanel.Host == null ? null : hostedPanel.Host.SelectedPanel; }
			set
			{
				if (hostedPanel.Host != null)
					hostedPanel.Host.SelectedPanel = value;
			}
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			items.Add(new DesignerActionPropertyItem("SelectedPanel", "Selected panel"));
			return items;
		}
	}
}
