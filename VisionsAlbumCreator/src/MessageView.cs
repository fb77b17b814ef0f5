using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows a message text, read-only and scrollable.
/// </summary>
internal sealed class MessageView : UserControl
{
	private readonly TextBox textBox;

	public MessageView()
	{
		textBox = new TextBox();
		textBox.Multiline = true;
		textBox.ReadOnly = true;
		textBox.ScrollBars = ScrollBars.Vertical;
		textBox.BorderStyle = BorderStyle.None;
		textBox.BackColor = SystemColors.Window;
		textBox.Dock = DockStyle.Fill;
		Controls.Add(textBox);
	}

	/// <summary>
	/// Shows an error message
	/// </summary>
	public void SetError(string message)
	{
		textBox.ForeColor = Color.DarkRed;
		textBox.Text = message;
	}
}
