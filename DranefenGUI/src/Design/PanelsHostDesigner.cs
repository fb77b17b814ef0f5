using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of a PanelsHost: hosted panels can be dropped on it.
	/// </summary>
	public class PanelsHostDesigner : ParentControlDesigner
	{
	}
}
