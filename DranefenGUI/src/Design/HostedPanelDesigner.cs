using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of a HostedPanel: child controls can be dropped on it and its smart
	/// tag selects the panel its host shows.
	/// </summary>
	public class HostedPanelDesigner : ParentControlDesigner
	{
		private DesignerActionListCollection actionLists;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new HostedPanelDesignerActionList((HostedPanel)Component));
				}
				return actionLists;
			}
		}
	}
}
