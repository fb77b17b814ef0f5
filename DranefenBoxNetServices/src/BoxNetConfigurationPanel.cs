/*
 * Edits the account settings held in a BoxNetConfiguration through a Windows Forms panel, which
 * has a login area showing the current account and a section for the backup folder name and the
 * folder naming style. UpdateConfigurationPanel copies configuration values into the controls. The
 * config's SavingConfiguration event copies the text box and combo choice back, so edits reach the
 * configuration only when it saves. That handler is attached in the constructor and detached when
 * the panel is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Dranefen.General;
using Dranefen.General.Web;

namespace Dranefen.BoxNetServices
{
	public class BoxNetConfigurationPanel : ConfigurationPanel
	{
		private BoxNetConfiguration config = null;
		private GUI.GroupBox authenticationGroupBox;
		private LinkLabel currentUserNameLabel;
		private GUI.Button loginButton;
		private Label userNameLabel;
		private GUI.GroupBox accountGroupBox;
		private TextBox visionsBackupRootTextBox;
		private Label folderStoreRootFolderLabel;
		private Label visionsBackupRootDescriptionLabel;
		private Label folderNameTemplateLabel;
		private Label folderNameExampleLabel;
		private ComboBox folderNameStyle;
		private IContainer components = null;
		public BoxNetConfigurationPanel(Configuration config)
		{
			InitializeComponent();
			// The passed configuration must be a BoxNetConfiguration; otherwise the as-cast gives
			// null and the next line throws NullReferenceException.
			this.config = config as BoxNetConfiguration;
			this.config.SavingConfiguration += this.config_SavingConfiguration;
			this.Disposed += this.BoxNetConfigurationPanel_Disposed;
		}

		private void BoxNetConfigurationPanel_Disposed(object sender, EventArgs e)
		{
			this.config.SavingConfiguration -= this.config_SavingConfiguration;
		}

		private void config_SavingConfiguration(object sender, EventArgs e)
		{
			config.VisionsBackupRoot = visionsBackupRootTextBox.Text;
			// The combo index is cast straight to the enum, so item order must match its
			// numbering: index 0 is the date-style entry and 1 is the place-style one.
			config.BackupFolderNameStyle = (BackupFolderNameStyle)folderNameStyle.SelectedIndex;
		}

		public override void UpdateConfigurationPanel()
		{
			base.UpdateConfigurationPanel();

			if (string.IsNullOrEmpty(config.CurrentAuthKey))
			{
				currentUserNameLabel.Text = Fields.______3.______137;
			}
			else
			{
				currentUserNameLabel.Text = config.CurrentAccountTitle;
				// Makes the whole account title a link, replacing the designer's fixed
				// 34-character link area.
				currentUserNameLabel.LinkArea = new LinkArea(0, currentUserNameLabel.Text.Length);
			}
			visionsBackupRootTextBox.Text = config.VisionsBackupRoot;
			folderNameStyle.SelectedIndex = (int)config.BackupFolderNameStyle;
		}

		private void loginButton_Click(object sender, EventArgs e)
		{
			Login();
		}

		private void Login()
		{
			AuthenticationDialog login = new AuthenticationDialog();
			DialogResult result = login.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				BoxNetConfiguration.Instance.CurrentAuthKey = login.AuthToken.AuthTokenString;
				this.config.CurrentAccountTitle = currentUserNameLabel.Text = login.AuthToken.User.Email;
			}
		}

		private void visionsBackupRootTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (string.IsNullOrEmpty(visionsBackupRootTextBox.Text))
			{
				GUI.MsgBox.Show(Fields.______3.______6, Fields.______3.______413, MessageBoxButtons.OK, MessageBoxIcon.Error, this);
				// Cancelling keeps focus in the text box, so an empty backup folder name can't be
				// left behind.
				e.Cancel = true;
			}
		}

		private void folderNameStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			folderNameTemplateLabel.Text = this.config.FormatName((BackupFolderNameStyle)folderNameStyle.SelectedIndex, DateTime.Now);
		}

		private void currentUserNameLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// A stored key means the user is logged in, so the link opens a page; without one the
			// same link starts the login dialog.
			if (!string.IsNullOrEmpty(config.CurrentAuthKey))
				Services.OpenUrl(Fields.______3.______133);
			else
				Login();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
this.accountGroupBox = new Dranefen.GUI.GroupBox();
this.visionsBackupRootTextBox = new System.Windows.Forms.TextBox();
this.folderStoreRootFolderLabel = new System.Windows.Forms.Label();
this.visionsBackupRootDescriptionLabel = new System.Windows.Forms.Label();
this.folderNameExampleLabel = new System.Windows.Forms.Label();
this.folderNameStyle = new System.Windows.Forms.ComboBox();
this.folderNameTemplateLabel = new System.Windows.Forms.Label();
this.authenticationGroupBox = new Dranefen.GUI.GroupBox();
this.currentUserNameLabel = new System.Windows.Forms.LinkLabel();
this.loginButton = new Dranefen.GUI.Button();
this.userNameLabel = new System.Windows.Forms.Label();
this.accountGroupBox.SuspendLayout();
this.authenticationGroupBox.SuspendLayout();
this.SuspendLayout();
// 
// accountGroupBox
// 
this.accountGroupBox.CaptionColor = System.Drawing.Color.Black;
this.accountGroupBox.Controls.Add(this.folderNameExampleLabel);
this.accountGroupBox.Controls.Add(this.folderNameTemplateLabel);
this.accountGroupBox.Controls.Add(this.folderNameStyle);
this.accountGroupBox.Controls.Add(this.visionsBackupRootTextBox);
this.accountGroupBox.Controls.Add(this.folderStoreRootFolderLabel);
this.accountGroupBox.Controls.Add(this.visionsBackupRootDescriptionLabel);
this.accountGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
this.accountGroupBox.Location = new System.Drawing.Point(0, 92);
this.accountGroupBox.Name = "accountGroupBox";
this.accountGroupBox.Size = new System.Drawing.Size(494, 132);
this.accountGroupBox.TabIndex = 4;
this.accountGroupBox.Text = "Account Options";
// 
// visionsBackupRootTextBox
// 
this.visionsBackupRootTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.visionsBackupRootTextBox.Location = new System.Drawing.Point(164, 17);
this.visionsBackupRootTextBox.Name = "visionsBackupRootTextBox";
this.visionsBackupRootTextBox.Size = new System.Drawing.Size(316, 20);
this.visionsBackupRootTextBox.TabIndex = 6;
this.visionsBackupRootTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.visionsBackupRootTextBox_Validating);
// 
// folderStoreRootFolderLabel
// 
this.folderStoreRootFolderLabel.AutoSize = true;
this.folderStoreRootFolderLabel.Location = new System.Drawing.Point(13, 89);
this.folderStoreRootFolderLabel.Name = "foldernameStyleLabel";
this.folderStoreRootFolderLabel.Size = new System.Drawing.Size(149, 13);
this.folderStoreRootFolderLabel.TabIndex = 5;
this.folderStoreRootFolderLabel.Text = "When creating folders use this:";
// 
// visionsBackupRootDescriptionLabel
// 
this.visionsBackupRootDescriptionLabel.AutoSize = true;
this.visionsBackupRootDescriptionLabel.Location = new System.Drawing.Point(13, 20);
this.visionsBackupRootDescriptionLabel.Name = "visionsBackupRootDescriptionLabel";
this.visionsBackupRootDescriptionLabel.Size = new System.Drawing.Size(130, 13);
this.visionsBackupRootDescriptionLabel.TabIndex = 5;
this.visionsBackupRootDescriptionLabel.Text = "Visions backup folder name:";
// 
// folderNameExampleLabel
// 
this.folderNameExampleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.folderNameExampleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
this.folderNameExampleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
this.folderNameExampleLabel.Location = new System.Drawing.Point(164, 40);
this.folderNameExampleLabel.Name = "folderNameExampleLabel";
this.folderNameExampleLabel.Size = new System.Drawing.Size(319, 42);
this.folderNameExampleLabel.TabIndex = 9;
this.folderNameExampleLabel.Text = "For example, America/Boston will create a folder for each state with the cities " +
"under it.";
// 
// folderNameStyle
// 
this.folderNameStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.folderNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
this.folderNameStyle.FormattingEnabled = true;
this.folderNameStyle.Items.AddRange(new object[] {
"Example: 2008-01-17",
"Example: America/Boston"});
this.folderNameStyle.Location = new System.Drawing.Point(164, 85);
this.folderNameStyle.Name = "folderNameStyle";
this.folderNameStyle.Size = new System.Drawing.Size(316, 21);
this.folderNameStyle.TabIndex = 7;
this.folderNameStyle.SelectedIndexChanged += new System.EventHandler(this.folderNameStyle_SelectedIndexChanged);
// 
// folderNameTemplateLabel
// 
this.folderNameTemplateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.folderNameTemplateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
this.folderNameTemplateLabel.Location = new System.Drawing.Point(164, 109);
this.folderNameTemplateLabel.Name = "foldernameStyleDescriptionLabel";
this.folderNameTemplateLabel.Size = new System.Drawing.Size(316, 16);
this.folderNameTemplateLabel.TabIndex = 8;
this.folderNameTemplateLabel.Text = "{0} will be replaced by the folder name";
// 
// authenticationGroupBox
// 
this.authenticationGroupBox.CaptionColor = System.Drawing.Color.Black;
this.authenticationGroupBox.Controls.Add(this.currentUserNameLabel);
this.authenticationGroupBox.Controls.Add(this.loginButton);
this.authenticationGroupBox.Controls.Add(this.userNameLabel);
this.authenticationGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
this.authenticationGroupBox.Location = new System.Drawing.Point(0, 0);
this.authenticationGroupBox.Name = "authenticationGroupBox";
this.authenticationGroupBox.Size = new System.Drawing.Size(494, 92);
this.authenticationGroupBox.TabIndex = 0;
this.authenticationGroupBox.Text = "Authentication";
// 
// currentUserNameLabel
// 
this.currentUserNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
| System.Windows.Forms.AnchorStyles.Right)));
this.currentUserNameLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 34);
this.currentUserNameLabel.Location = new System.Drawing.Point(16, 33);
this.currentUserNameLabel.Name = "currentUserNameLabel";
this.currentUserNameLabel.Size = new System.Drawing.Size(464, 19);
this.currentUserNameLabel.TabIndex = 3;
this.currentUserNameLabel.TabStop = true;
this.currentUserNameLabel.Text = "Please login to continue";
this.currentUserNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
this.currentUserNameLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.currentUserNameLabel_LinkClicked);
// 
// loginButton
// 
this.loginButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
this.loginButton.Image = null;
this.loginButton.Location = new System.Drawing.Point(403, 59);
this.loginButton.Name = "loginButton";
this.loginButton.Size = new System.Drawing.Size(80, 22);
this.loginButton.SkinPath = "Dranefen/GUI/Default.xml";
this.loginButton.TabIndex = 2;
this.loginButton.Text = "Login";
this.loginButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
// 
// userNameLabel
// 
this.userNameLabel.AutoSize = true;
this.userNameLabel.Location = new System.Drawing.Point(13, 20);
this.userNameLabel.Name = "userNameLabel";
this.userNameLabel.Size = new System.Drawing.Size(88, 13);
this.userNameLabel.TabIndex = 1;
this.userNameLabel.Text = "Current Username";
// 
// BoxNetConfigurationPanel
// 
this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.Controls.Add(this.accountGroupBox);
this.Controls.Add(this.authenticationGroupBox);
this.Name = "BoxNetConfigurationPanel";
this.Size = new System.Drawing.Size(494, 293);
this.accountGroupBox.ResumeLayout(false);
this.accountGroupBox.PerformLayout();
this.authenticationGroupBox.ResumeLayout(false);
this.authenticationGroupBox.PerformLayout();
this.ResumeLayout(false);

		}
	}
}
