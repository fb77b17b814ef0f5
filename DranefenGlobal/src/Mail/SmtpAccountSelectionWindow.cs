using System;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.Global.Mail
{
	/// <summary>
	/// Dialog that lets the user select the SMTP account to send with
	/// </summary>
	public class SmtpAccountSelectionWindow
		: SkinnedForm
	{
		private System.ComponentModel.IContainer components;
		private SmtpAccountsSelector panel;
		private Dranefen.GUI.GroupBox groupBox1;

		private System.Windows.Forms.Panel panelButtons;
		private Dranefen.GUI.Button button1;
		private Dranefen.GUI.Button button2;
		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountSelectionWindow"/> class.
		/// </summary>
		public SmtpAccountSelectionWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelButtons = new System.Windows.Forms.Panel();
			this.button1 = new Dranefen.GUI.Button();
			this.button2 = new Dranefen.GUI.Button();
			this.groupBox1 = new Dranefen.GUI.GroupBox();
			this.panel = new SmtpAccountsSelector();
			this.ContainerPanel.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.groupBox1);
			this.ContainerPanel.Controls.Add(this.panelButtons);
			this.ContainerPanel.Size = new System.Drawing.Size(308, 402);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.button1);
			this.panelButtons.Controls.Add(this.button2);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 372);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(308, 30);
			this.panelButtons.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Image = null;
			this.button1.Location = new System.Drawing.Point(142, 4);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 22);
			this.button1.SkinPath = "CustomControls.ThinButton";
			this.button1.TabIndex = 0;
			this.button1.Text = "Cancel";
			this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.button1.Click += new System.EventHandler(this.HandleCancel);
			// 
			// button2
			// 
			this.button2.Image = null;
			this.button2.Location = new System.Drawing.Point(224, 4);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 22);
			this.button2.SkinPath = "CustomControls.ThinButton";
			this.button2.TabIndex = 0;
			this.button2.Text = "OK";
			this.button2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.button2.Click += new System.EventHandler(this.HandleAccept);
			// 
			// groupBox1
			// 
			this.groupBox1.CaptionColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.groupBox1.Controls.Add(this.panel);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(308, 372);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.Text = "Select the SMTP Server to use";
			// 
			// panel
			// 
			this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel.Location = new System.Drawing.Point(8, 17);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(293, 349);
			this.panel.TabIndex = 0;
			this.panel.AccountDoubleClicked += new System.EventHandler(this.HandleDoubleClick);
			this.panel.AccountSelectionChanged += new System.EventHandler(this.panel_AccountSelectionChanged);
			// 
			// SmtpAccountSelectionWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(318, 434);
			this.Name = "SmtpAccountSelectionWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select SMTP Account";
			this.ContainerPanel.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// This follows the panel's selection and changes only when AccountSelectionChanged fires.
		/// It stays null until the first change.
		/// </summary>
		private Dranefen.General.Mail.SmtpAccount selectedAccount;
		/// <summary>
		/// Gets the selected account
		/// </summary>
		public Dranefen.General.Mail.SmtpAccount SelectedAccount
		{
			get
			{
				return this.selectedAccount;
			}
		}

		/// <summary>
		/// Occurs when the user indicates to save the currently selected account
		/// </summary>
		private void SaveSelection()
		{
			// OK and double-click both pass through here, so both honour the use-as-default
			// choice. The default is stored only when that choice is set.
			if(this.panel.UseAsDefault)
			{
				MainApplication.Configuration.DefaultEmailAccount = this.selectedAccount;
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Occurs to save the account
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleDoubleClick(object sender, EventArgs e)
		{
			SaveSelection();
		}

		/// <summary>
		/// Occurs when the user wants to cancel this operation
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleCancel(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Occurs when the user wants to save this selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleAccept(object sender, EventArgs e)
		{
			SaveSelection();
		}

		/// <summary>
		/// Occurs when the selected account changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void panel_AccountSelectionChanged(object sender, EventArgs e)
		{
			// OK is enabled only while the panel has an account selected, as of the latest
			// selection change.
			this.button2.Enabled = this.panel.SelectedAccount != null;

			this.selectedAccount = this.panel.SelectedAccount;
		}
	}
}
