using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of a MenuItem: child items can be dropped on it.
	/// </summary>
	public class MenuItemDesigner : ParentControlDesigner
	{
	}
}
