/*
 * SmtpAccountListItem shows an SMTP account as a list row, with the account name as its text and
 * the email address as a sub-item, and keeps the account so it can be read back.
 * SmtpAccountsConfigWindow hosts an account-manager panel. The constructor builds the controls,
 * then loads the accounts. "Save + Exit" makes the panel save all accounts and closes with OK.
 * Cancel closes without saving.
 */
using System;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.Mail;

namespace Dranefen.Global.Mail
{
	/// <summary>
	/// Represents a ListViewItem that encapsulates and SMTP account
	/// </summary>
	public sealed class SmtpAccountListItem
		: ListViewItem
	{
		private Dranefen.General.Mail.SmtpAccount m_Account;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="account"></param>
		public SmtpAccountListItem(Dranefen.General.Mail.SmtpAccount account)
		{
			this.m_Account = account;

			// The account must not be null, because its name and email address are read here.
			this.Text = account.AccountName;
			this.SubItems.Add(account.Email.Address);
		}

		/// <summary>
		/// Gets the SMTP account
		/// </summary>
		public Dranefen.General.Mail.SmtpAccount SmtpAccount
		{
			get
			{
				return this.m_Account;
			}
		}
	}

	/// <summary>
	/// Connection settings for various email accounts
	/// </summary>
	public class SmtpAccountsConfigWindow
		: SkinnedForm
	{
		private System.ComponentModel.IContainer components;
		private Dranefen.Mail.SmtpAccountManager ManageAccountsPanel;
		private System.Windows.Forms.Panel panelBottom;

		private Dranefen.GUI.Button CancelButton;
		private Dranefen.GUI.Button OkButton;
		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountsConfigWindow"/> class.
		/// </summary>
		public SmtpAccountsConfigWindow()
		{
			InitializeComponent();
			// This runs after InitializeComponent, because that method is what creates the panel.
			this.ManageAccountsPanel.LoadAccounts();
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

		private void HandleCancel(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ManageAccountsPanel = new Dranefen.Mail.SmtpAccountManager();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.CancelButton = new Dranefen.GUI.Button();
			this.OkButton = new Dranefen.GUI.Button();
			this.ContainerPanel.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.ManageAccountsPanel);
			this.ContainerPanel.Controls.Add(this.panelBottom);
			this.ContainerPanel.Size = new System.Drawing.Size(390, 468);
			// 
			// ManageAccountsPanel
			// 
			this.ManageAccountsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ManageAccountsPanel.Location = new System.Drawing.Point(0, 0);
			this.ManageAccountsPanel.Name = "ManageAccountsPanel";
			this.ManageAccountsPanel.Size = new System.Drawing.Size(390, 434);
			this.ManageAccountsPanel.TabIndex = 0;
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.CancelButton);
			this.panelBottom.Controls.Add(this.OkButton);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 434);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(390, 34);
			this.panelBottom.TabIndex = 1;
			// 
			// CancelButton
			// 
			this.CancelButton.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Image = null;
			this.CancelButton.Location = new System.Drawing.Point(183, 7);
			this.CancelButton.Name = "button1";
			this.CancelButton.Size = new System.Drawing.Size(80, 22);
			this.CancelButton.SkinPath = "CustomControls.ThinButton";
			this.CancelButton.TabIndex = 1;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.CancelButton.Click += new System.EventHandler(this.HandleCancel);
			// 
			// OkButton
			// 
			this.OkButton.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.OkButton.Image = null;
			this.OkButton.Location = new System.Drawing.Point(265, 7);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(120, 22);
			this.OkButton.SkinPath = "CustomControls.ThinButton";
			this.OkButton.TabIndex = 0;
			this.OkButton.Text = "Save + Exit";
			this.OkButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// SmtpAccountsConfigWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.CancelButton;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(400, 500);
			this.Name = "SmtpAccountsConfigWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SMTP Account Settings";
			this.ContainerPanel.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.panelBottom.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void OkButton_Click(object sender, EventArgs e)
		{
			// Saving happens before closing, and only on this path. The cancel path does not call
			// SaveAll.
			this.ManageAccountsPanel.SaveAll();

			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
