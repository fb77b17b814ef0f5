/*
 * Shows SMTP accounts in a combo box, each with its own configuration panel in a panels host, and
 * keeps the combo items and the `tables` dictionary keyed by the same account objects.
 * `currentAccount` holds the default account; the button named deleteAccountButton makes the
 * selected account the default, and toggleDefaultAccountButton clears it. `LoadAccounts` fills the
 * view from `MainApplication.Configuration.EmailSettings`. Choosing an item in the combo raises
 * `SwitchAccount`, which shows that account's panel and default indicator. `SaveAll` writes every
 * panel back to the same settings, gives each account a unique name, stores the default and saves
 * the settings file.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dranefen.Mail
{
	/// <summary>
	/// Smtp account manager view.
	/// </summary>
	public class SmtpAccountManager : UserControl
	{
		#region Private fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox smtpAccountsComboBox;
		private System.Windows.Forms.Label smtpAccountsLabel;
		private Dranefen.GUI.GroupBox configurationGroupBox;
		private Dranefen.GUI.Button remoteAccountButton;
		private Dranefen.GUI.Button createAccountButton;
		private Dranefen.GUI.Button deleteAccountButton;
		private Dranefen.GUI.PanelsHost smtpConfigurationsPanels;
		private Dranefen.GUI.HostedPanel noSmtpAccountsSelectedPanel;
		private System.Windows.Forms.LinkLabel noSmtpAccountsSelectedLinkLabel;
		private System.Windows.Forms.Label defaultAccountMessageLabel;
		private System.Windows.Forms.Panel defaultAccountTogglePanel;
		private System.Windows.Forms.Panel advisingPanel;
		private System.Windows.Forms.Panel contentPanel;
		private Dranefen.GUI.Button toggleDefaultAccountButton;

		/// <summary>
		/// Аккаунт по умолчанию
		/// </summary>
		private Dranefen.General.Mail.SmtpAccount currentAccount;

		/// <summary>
		/// Панели аккаунтов
		/// </summary>
		private Dictionary<Dranefen.General.Mail.SmtpAccount, SmtpAccountHostedPanel> tables = new Dictionary<Dranefen.General.Mail.SmtpAccount, SmtpAccountHostedPanel>();

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountManager"/> class.
		/// </summary>
		public SmtpAccountManager()
		{
			InitializeComponent();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the hosted account panels belong to
			// the panels host.
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Component designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.smtpAccountsComboBox = new System.Windows.Forms.ComboBox();
			this.smtpAccountsLabel = new System.Windows.Forms.Label();
			this.configurationGroupBox = new Dranefen.GUI.GroupBox();
			this.advisingPanel = new System.Windows.Forms.Panel();
			this.defaultAccountMessageLabel = new System.Windows.Forms.Label();
			this.toggleDefaultAccountButton = new Dranefen.GUI.Button();
			this.deleteAccountButton = new Dranefen.GUI.Button();
			this.smtpConfigurationsPanels = new Dranefen.GUI.PanelsHost();
			this.noSmtpAccountsSelectedPanel = new Dranefen.GUI.HostedPanel();
			this.noSmtpAccountsSelectedLinkLabel = new System.Windows.Forms.LinkLabel();
			this.remoteAccountButton = new Dranefen.GUI.Button();
			this.createAccountButton = new Dranefen.GUI.Button();
			this.contentPanel = new System.Windows.Forms.Panel();
			this.defaultAccountTogglePanel = new System.Windows.Forms.Panel();
			this.configurationGroupBox.SuspendLayout();
			this.advisingPanel.SuspendLayout();
			this.smtpConfigurationsPanels.SuspendLayout();
			this.noSmtpAccountsSelectedPanel.SuspendLayout();
			this.contentPanel.SuspendLayout();
			this.defaultAccountTogglePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// smtpAccountsComboBox
			// 
			this.smtpAccountsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.smtpAccountsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.smtpAccountsComboBox.FormattingEnabled = true;
			this.smtpAccountsComboBox.Location = new System.Drawing.Point(58, 5);
			this.smtpAccountsComboBox.Name = "smtpAccountsComboBox";
			this.smtpAccountsComboBox.Size = new System.Drawing.Size(170, 21);
			this.smtpAccountsComboBox.TabIndex = 0;
			this.smtpAccountsComboBox.SelectedIndexChanged += delegate(object sender, System.EventArgs e)
			{
				Dranefen.General.Mail.SmtpAccount account = smtpAccountsComboBox.SelectedItem as Dranefen.General.Mail.SmtpAccount;
				// Removing the selected account leaves no selection for a moment.
				if (account != null) SwitchAccount(account);
			};
			// 
			// smtpAccountsLabel
			// 
			this.smtpAccountsLabel.AutoSize = true;
			this.smtpAccountsLabel.Location = new System.Drawing.Point(5, 8);
			this.smtpAccountsLabel.Name = "smtpAccountsLabel";
			this.smtpAccountsLabel.Size = new System.Drawing.Size(50, 13);
			this.smtpAccountsLabel.TabIndex = 1;
			this.smtpAccountsLabel.Text = "Account:";
			// 
			// configurationGroupBox
			// 
			this.configurationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.configurationGroupBox.CaptionColor = System.Drawing.Color.Black;
			this.configurationGroupBox.Controls.Add(this.advisingPanel);
			this.configurationGroupBox.Controls.Add(this.smtpConfigurationsPanels);
			this.configurationGroupBox.Location = new System.Drawing.Point(0, 0);
			this.configurationGroupBox.Name = "configurationGroupBox";
			this.configurationGroupBox.Size = new System.Drawing.Size(400, 346);
			this.configurationGroupBox.TabIndex = 4;
			this.configurationGroupBox.Text = "Account ( {0} ) Configuration";
			// 
			// advisingPanel
			// 
			this.advisingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.advisingPanel.Controls.Add(this.defaultAccountMessageLabel);
			this.advisingPanel.Controls.Add(this.toggleDefaultAccountButton);
			this.advisingPanel.Controls.Add(this.deleteAccountButton);
			this.advisingPanel.Location = new System.Drawing.Point(6, 312);
			this.advisingPanel.Name = "advisingPanel";
			this.advisingPanel.Size = new System.Drawing.Size(383, 24);
			this.advisingPanel.TabIndex = 4;
			// 
			// defaultAccountMessageLabel
			// 
			this.defaultAccountMessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.defaultAccountMessageLabel.AutoSize = true;
			this.defaultAccountMessageLabel.Location = new System.Drawing.Point(247, 5);
			this.defaultAccountMessageLabel.Name = "defaultAccountMessageLabel";
			this.defaultAccountMessageLabel.Size = new System.Drawing.Size(132, 13);
			this.defaultAccountMessageLabel.TabIndex = 2;
			this.defaultAccountMessageLabel.Text = "Current Default Account";
			this.defaultAccountMessageLabel.Visible = false;
			// 
			// toggleDefaultAccountButton
			// 
			this.toggleDefaultAccountButton.Enabled = false;
			this.toggleDefaultAccountButton.Image = ((System.Drawing.Image)(null));
			this.toggleDefaultAccountButton.Location = new System.Drawing.Point(115, 1);
			this.toggleDefaultAccountButton.Name = "toggleDefaultAccountButton";
			this.toggleDefaultAccountButton.SkinPath = @"forms\configurations\mailsmtp";
			this.toggleDefaultAccountButton.Size = new System.Drawing.Size(110, 22);
			this.toggleDefaultAccountButton.TabIndex = 1;
			this.toggleDefaultAccountButton.Text = "Clear Default";
			this.toggleDefaultAccountButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toggleDefaultAccountButton.Click += new System.EventHandler(this.toggleDefaultAccountButton_Click);
			// 
			// deleteAccountButton
			// 
			this.deleteAccountButton.Enabled = false;
			this.deleteAccountButton.Image = ((System.Drawing.Image)(null));
			this.deleteAccountButton.Location = new System.Drawing.Point(3, 1);
			this.deleteAccountButton.Name = "deleteAccountButton";
			this.deleteAccountButton.SkinPath = @"forms\configurations\mailsmtp";
			this.deleteAccountButton.Size = new System.Drawing.Size(110, 22);
			this.deleteAccountButton.TabIndex = 0;
			this.deleteAccountButton.Text = "Set as Default";
			this.deleteAccountButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.deleteAccountButton.Click += delegate(object sender, System.EventArgs e)
			{
				this.currentAccount = (this.smtpConfigurationsPanels.SelectedPanel as SmtpAccountHostedPanel).SmtpConfigPanel.SmtpAccount;

				this.defaultAccountMessageLabel.Visible = true;
				this.deleteAccountButton.Enabled = false;

				UpdateToggleDefaultAccountButtonState();
			};
			// 
			// smtpConfigurationsPanels
			// 
			this.smtpConfigurationsPanels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.smtpConfigurationsPanels.Controls.Add(this.noSmtpAccountsSelectedPanel);
			this.smtpConfigurationsPanels.Location = new System.Drawing.Point(13, 14);
			this.smtpConfigurationsPanels.Name = "smtpConfigurationsPanels";
			this.smtpConfigurationsPanels.SelectedIndex = 0;
			this.smtpConfigurationsPanels.SelectedPanel = this.noSmtpAccountsSelectedPanel;
			this.smtpConfigurationsPanels.Size = new System.Drawing.Size(373, 293);
			this.smtpConfigurationsPanels.TabIndex = 2;
			// 
			// noSmtpAccountsSelectedPanel
			// 
			this.noSmtpAccountsSelectedPanel.Controls.Add(this.noSmtpAccountsSelectedLinkLabel);
			this.noSmtpAccountsSelectedPanel.Image = ((System.Drawing.Bitmap)(null));
			this.noSmtpAccountsSelectedPanel.Location = new System.Drawing.Point(0, 0);
			this.noSmtpAccountsSelectedPanel.Name = "noSmtpAccountsSelectedPanel";
			this.noSmtpAccountsSelectedPanel.Size = new System.Drawing.Size(373, 293);
			this.noSmtpAccountsSelectedPanel.TabFontColor = System.Drawing.Color.Empty;
			this.noSmtpAccountsSelectedPanel.Text = "default";
			// 
			// noSmtpAccountsSelectedLinkLabel
			// 
			this.noSmtpAccountsSelectedLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.noSmtpAccountsSelectedLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(41, 4);
			this.noSmtpAccountsSelectedLinkLabel.Location = new System.Drawing.Point(0, 0);
			this.noSmtpAccountsSelectedLinkLabel.Name = "noSmtpAccountsSelectedLinkLabel";
			this.noSmtpAccountsSelectedLinkLabel.Size = new System.Drawing.Size(373, 293);
			this.noSmtpAccountsSelectedLinkLabel.TabIndex = 1;
			this.noSmtpAccountsSelectedLinkLabel.TabStop = true;
			this.noSmtpAccountsSelectedLinkLabel.Text = "Create a New SMTP Account";
			this.noSmtpAccountsSelectedLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.noSmtpAccountsSelectedLinkLabel.UseCompatibleTextRendering = true;
			this.noSmtpAccountsSelectedLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CreateNewAccount);
			// 
			// remoteAccountButton
			// 
			this.remoteAccountButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.remoteAccountButton.Enabled = false;
			this.remoteAccountButton.Image = ((System.Drawing.Image)(null));
			this.remoteAccountButton.Location = new System.Drawing.Point(234, 5);
			this.remoteAccountButton.Name = "remoteAccountButton";
			this.remoteAccountButton.SkinPath = @"forms\configurations\mailsmtp";
			this.remoteAccountButton.Size = new System.Drawing.Size(80, 22);
			this.remoteAccountButton.TabIndex = 2;
			this.remoteAccountButton.Text = "Remove";
			this.remoteAccountButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.remoteAccountButton.Click += new System.EventHandler(this.remoteAccountButton_Click);
			// 
			// createAccountButton
			// 
			this.createAccountButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.createAccountButton.Image = ((System.Drawing.Image)(null));
			this.createAccountButton.Location = new System.Drawing.Point(316, 5);
			this.createAccountButton.Name = "createAccountButton";
			this.createAccountButton.SkinPath = @"forms\configurations\mailsmtp";
			this.createAccountButton.Size = new System.Drawing.Size(80, 22);
			this.createAccountButton.TabIndex = 1;
			this.createAccountButton.Text = "Create";
			this.createAccountButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.createAccountButton.Click += new System.EventHandler(this.createAccountButton_Click);
			// 
			// contentPanel
			// 
			this.contentPanel.Controls.Add(this.configurationGroupBox);
			this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentPanel.Location = new System.Drawing.Point(0, 30);
			this.contentPanel.Name = "contentPanel";
			this.contentPanel.Size = new System.Drawing.Size(400, 349);
			this.contentPanel.TabIndex = 2;
			// 
			// defaultAccountTogglePanel
			// 
			this.defaultAccountTogglePanel.Controls.Add(this.smtpAccountsLabel);
			this.defaultAccountTogglePanel.Controls.Add(this.remoteAccountButton);
			this.defaultAccountTogglePanel.Controls.Add(this.smtpAccountsComboBox);
			this.defaultAccountTogglePanel.Controls.Add(this.createAccountButton);
			this.defaultAccountTogglePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.defaultAccountTogglePanel.Location = new System.Drawing.Point(0, 0);
			this.defaultAccountTogglePanel.Name = "defaultAccountTogglePanel";
			this.defaultAccountTogglePanel.Size = new System.Drawing.Size(400, 30);
			this.defaultAccountTogglePanel.TabIndex = 3;
			// 
			// SmtpAccountManager
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.contentPanel);
			this.Controls.Add(this.defaultAccountTogglePanel);
			this.Name = "SmtpAccountManager";
			this.Size = new System.Drawing.Size(400, 379);
			this.configurationGroupBox.ResumeLayout(false);
			this.advisingPanel.ResumeLayout(false);
			this.advisingPanel.PerformLayout();
			this.smtpConfigurationsPanels.ResumeLayout(false);
			this.noSmtpAccountsSelectedPanel.ResumeLayout(false);
			this.contentPanel.ResumeLayout(false);
			this.defaultAccountTogglePanel.ResumeLayout(false);
			this.defaultAccountTogglePanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Loads the accounts.
		/// </summary>
		public void LoadAccounts()
		{
			// State is reset first so that calling this again does not add accounts twice, because
			// `AddAccount` uses `Dictionary.Add`, which throws on a duplicate key.
			currentAccount = null;
			smtpAccountsComboBox.Items.Clear();
			// A reload drops the panels of the accounts loaded before.
			foreach (SmtpAccountHostedPanel hp in this.tables.Values)
				this.smtpConfigurationsPanels.HostedPanels.Remove(hp);
			this.tables.Clear();

			Dranefen.General.Mail.SmtpSettings settings = Dranefen.Global.MainApplication.Configuration.EmailSettings;
			Dranefen.General.Mail.SmtpAccountsCollection accountsCollection = settings.Accounts;

			// A null or empty collection shows the placeholder panel with the create link and
			// disables both account buttons.
			if (accountsCollection == null || accountsCollection.Count <= 0)
			{
				smtpConfigurationsPanels.SelectedPanel = this.noSmtpAccountsSelectedPanel;
				remoteAccountButton.Enabled = deleteAccountButton.Enabled = false;
			}
			else
			{
				foreach (Dranefen.General.Mail.SmtpAccount account in accountsCollection)
				{
					AddAccount(account);
				}

				// Setting the combo selection raises `SelectedIndexChanged`, which calls
				// `SwitchAccount` and shows the matching panel.
				currentAccount = Dranefen.Global.MainApplication.Configuration.DefaultEmailAccount;
				if (currentAccount != null)
				{
					smtpAccountsComboBox.SelectedItem = currentAccount;
				}
				else
				{
					// With no stored default, the first account is shown.
					smtpAccountsComboBox.SelectedIndex = 0;
				}

				remoteAccountButton.Enabled = true;
			}

			UpdateToggleDefaultAccountButtonState();
		}

		#endregion

		#region Private local's work methods

		/// <summary>
		/// Adds a combo item, a new hosted panel and a `tables` entry for the account, so later
		/// lookups by account find its panel. Adding the same account twice throws from
		/// `Dictionary.Add`.
		/// </summary>
		private void AddAccount(Dranefen.General.Mail.SmtpAccount account)
		{
			smtpAccountsComboBox.Items.Add(account);

			SmtpAccountHostedPanel hp = new SmtpAccountHostedPanel(account);
			this.smtpConfigurationsPanels.HostedPanels.Add(hp);

			this.tables.Add(account, hp);

			this.remoteAccountButton.Enabled = true;
			this.deleteAccountButton.Enabled = true;
		}

		/// <summary>
		/// The account must be a key in `tables`; the indexer throws `KeyNotFoundException`
		/// otherwise.
		/// </summary>
		private void RemoveAccount(Dranefen.General.Mail.SmtpAccount account)
		{
			smtpAccountsComboBox.Items.Remove(account);

			smtpConfigurationsPanels.HostedPanels.Remove(tables[account]);

			this.tables.Remove(account);

			// A removed default account is no longer the default.
			if (this.currentAccount == account)
			{
				this.currentAccount = null;
			}

			if (smtpAccountsComboBox.Items.Count == 0)
			{
				this.currentAccount = null;

				this.smtpConfigurationsPanels.SelectedPanel = this.noSmtpAccountsSelectedPanel;

				this.defaultAccountMessageLabel.Visible = false;
				this.deleteAccountButton.Enabled = false;
				this.remoteAccountButton.Enabled = false;
			}
			else
			{
				// When accounts remain, the first one is selected, and the selection event
				// switches to its panel.
				smtpAccountsComboBox.SelectedIndex = 0;
			}

			UpdateToggleDefaultAccountButtonState();
		}

		/// <summary>
		/// The new account gets the fixed name "New Account" and null for its other fields.
		/// Duplicate names are resolved only later, in `SaveAll`.
		/// </summary>
		private void CreateNewAccount()
		{
			#region Создаю без полей

			Dranefen.General.Mail.SmtpAccount newAccount = new Dranefen.General.Mail.SmtpAccount("New Account", null, null, null);

			#endregion

			AddAccount(newAccount);

			#region обновляю

			smtpAccountsComboBox.SelectedItem = newAccount;

			#endregion

		}

		private void SwitchAccount(Dranefen.General.Mail.SmtpAccount account)
		{
			// The caption repeats the format string that the designer set as the group box text.
			configurationGroupBox.Text = string.Format("Account ( {0} ) Configuration", account.AccountName);

			this.smtpConfigurationsPanels.SelectedPanel = this.tables[account];

			UpdateCurrentAccountDisplay(account);

			UpdateToggleDefaultAccountButtonState();
		}

		private void UpdateCurrentAccountDisplay(Dranefen.General.Mail.SmtpAccount theAccount)
		{
			// Example: if A is the default and B is shown, the "Current Default Account" label is
			// hidden and the set-default button is enabled.
			bool isDefaultAccount = this.currentAccount == theAccount;
			this.defaultAccountMessageLabel.Visible = isDefaultAccount;
			this.deleteAccountButton.Enabled = !isDefaultAccount;
		}

		#endregion

		#region Public local's work methods

		/// <summary>
		/// сохранить все
		/// </summary>
		public  void SaveAll()
		{
			Dranefen.General.Mail.SmtpSettings settings = Dranefen.Global.MainApplication.Configuration.EmailSettings;
			Dranefen.General.Mail.SmtpAccountsCollection accounts = settings.Accounts;

			// The collection is emptied before the loop, so `MakeUniqueAccountName` checks each
			// name only against accounts already added in this pass.
			accounts.Clear();

			foreach (KeyValuePair<Dranefen.General.Mail.SmtpAccount, SmtpAccountHostedPanel> item in this.tables)
			{
				SmtpAccountConfigPanel panel = item.Value.SmtpConfigPanel;
				// The panel writes its edited fields into its account before the name is checked.
				panel.SaveAccount();

				Dranefen.General.Mail.SmtpAccount account = panel.SmtpAccount;

				MakeUniqueAccountName(account, 1);

				accounts.Add(panel.SmtpAccount);
			}

			// Stores null when no default is chosen.
			Dranefen.Global.MainApplication.Configuration.DefaultEmailAccount = currentAccount;

			Dranefen.Global.MainApplication.Configuration.EmailSettings.Save(Dranefen.Global.GlobalConfiguration.GetEmailConfigFilename(), true);
		}

		/// <summary>
		/// Each clash appends the next number to the name as it stands, so suffixes add up.
		/// Example: with "Mail" and "Mail1" already added, a third "Mail" becomes "Mail1" with i=1,
		/// clashes, and becomes "Mail12" with i=2. "Mail12" is free, so the recursion stops at i=3.
		/// </summary>
		private void MakeUniqueAccountName(Dranefen.General.Mail.SmtpAccount account, int i)
		{
			Dranefen.General.Mail.SmtpSettings settings = Dranefen.Global.MainApplication.Configuration.EmailSettings;
			Dranefen.General.Mail.SmtpAccountsCollection accounts = settings.Accounts;

			if (accounts.ContainsName(account.AccountName))
			{
				account.AccountName += i.ToString(System.Globalization.CultureInfo.InvariantCulture);

				MakeUniqueAccountName(account, i + 1);
			}
		}

		private void UpdateToggleDefaultAccountButtonState()
		{
			// The clear-default button is enabled only while a default account exists.
			this.toggleDefaultAccountButton.Enabled = (this.currentAccount != null);
		}



		#endregion

		#region Control Events

		private void CreateNewAccount(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			CreateNewAccount();
		}

		/// <summary>
		/// Handles the Click event of the remoteAccountButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void remoteAccountButton_Click(object sender, System.EventArgs e)
		{
			// Passes whatever the combo shows; with nothing selected the cast yields null.
			RemoveAccount(smtpAccountsComboBox.SelectedItem as Dranefen.General.Mail.SmtpAccount);
		}

		/// <summary>
		/// Handles the Click event of the createAccountButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void createAccountButton_Click(object sender, System.EventArgs e)
		{
			CreateNewAccount();
		}

		/// <summary>
		/// Handles the Click event of the toggleDefaultAccountButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void toggleDefaultAccountButton_Click(object sender, System.EventArgs e)
		{
			currentAccount = null;
			UpdateCurrentAccountDisplay(currentAccount);
			this.toggleDefaultAccountButton.Enabled = false;
			// Once the default is cleared, the shown account can be made default again if any
			// accounts exist.
			this.deleteAccountButton.Enabled = smtpAccountsComboBox.Items.Count > 0;
			this.defaultAccountMessageLabel.Visible = false;
		}

		#endregion
	}
}
