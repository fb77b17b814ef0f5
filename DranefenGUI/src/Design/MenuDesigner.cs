using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of the Menu: menu items can be dropped on it.
	/// </summary>
	public class MenuDesigner : ParentControlDesigner
	{
	}
}
