using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of the skinned Panel and TaskPanel: child controls can be dropped on them.
	/// </summary>
	public class PanelDesigner : ParentControlDesigner
	{
	}
}
