using System.Windows.Forms.Design;

namespace Dranefen.GUI.Design
{
	/// <summary>
	/// Design-time behaviour of the ColorPicker.
	/// </summary>
	public class ColorPickerDesigner : ControlDesigner
	{
	}
}
