using System;
using System.Windows.Forms;

namespace Dranefen.GUI.Controls
{
	/// <summary>
	/// The share widget of the button bars: a link that opens the form to recommend the program.
	/// </summary>
	public class VisionsSharer : UserControl
	{
		private LinkLabel shareLinkLabel;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisionsSharer"/> class.
		/// </summary>
		public VisionsSharer()
		{
			this.shareLinkLabel = new LinkLabel();
			this.shareLinkLabel.Dock = DockStyle.Fill;
			this.shareLinkLabel.Text = "Share with friends";
			this.shareLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.shareLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.shareLinkLabel_LinkClicked);
			this.Controls.Add(this.shareLinkLabel);
		}

		private void shareLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (Dranefen.Global.Recommendation.VisionsSharerForm dialog = new Dranefen.Global.Recommendation.VisionsSharerForm())
			{
				dialog.ShowDialog(this.FindForm());
			}
		}
	}
}
