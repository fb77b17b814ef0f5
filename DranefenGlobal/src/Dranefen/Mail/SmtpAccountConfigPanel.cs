/*
 * A panel of text boxes, a port spinner and an SSL check box that mirrors one SmtpAccount. The
 * constructor builds the controls and then fills them from the account. LoadAccount leaves a group
 * blank when its Email, Server or Credentials object is null. SaveAccount replaces those objects
 * with new ones built from the controls. The find-server link can overwrite only the host, port
 * and SSL fields.
 */
using System.Windows.Forms;
using Dranefen.General.Mail;

namespace Dranefen.Mail
{
	/// <summary>
	/// Edits one SMTP account: its name, the sender, the server and the credentials. The edits
	/// reach the account on <see cref="SaveAccount"/>.
	/// </summary>
	public class SmtpAccountConfigPanel : UserControl
	{
		#region Private fields

		/// <summary>
		/// The same instance the caller passed in, so SaveAccount changes it in place.
		/// </summary>
		private SmtpAccount smtpAccount;
		private TextBox accountNameTextBox;
		private TextBox displayNameTextBox;
		private TextBox emailTextBox;
		private TextBox hostTextBox;
		private NumericUpDown portNumericUpDown;
		private CheckBox sslCheckBox;
		private TextBox userNameTextBox;
		private TextBox passwordTextBox;
		private LinkLabel findServerLinkLabel;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountConfigPanel"/> class.
		/// </summary>
		/// <param name="account">The account to edit.</param>
		public SmtpAccountConfigPanel(SmtpAccount account)
		{
			this.smtpAccount = account;
			// Must come before LoadAccount, which writes into the controls created here and would
			// hit null fields otherwise.
			InitializeComponent();
			LoadAccount();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the edited account.
		/// </summary>
		public SmtpAccount SmtpAccount
		{
			get { return this.smtpAccount; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Writes the edits into the account.
		/// </summary>
		public void SaveAccount()
		{
			this.smtpAccount.AccountName = this.accountNameTextBox.Text;
			this.smtpAccount.Email = new SmtpEmail(this.emailTextBox.Text, this.displayNameTextBox.Text);
			// Reply-to becomes the same SmtpEmail instance as the sender, so any earlier reply-to
			// address is dropped.
			this.smtpAccount.ReplyTo = this.smtpAccount.Email;
			// The spinner is bounded to 1 through 65535, so the cast from decimal always fits an
			// int.
			this.smtpAccount.Server = new SmtpServer(this.hostTextBox.Text, (int)this.portNumericUpDown.Value, this.sslCheckBox.Checked);
			this.smtpAccount.Credentials = new SmtpCredentials(this.userNameTextBox.Text, this.passwordTextBox.Text, null);
		}

		#endregion

		#region Private methods

		private void LoadAccount()
		{
			this.accountNameTextBox.Text = this.smtpAccount.AccountName;

			if (this.smtpAccount.Email != null)
			{
				this.displayNameTextBox.Text = this.smtpAccount.Email.DisplayName;
				this.emailTextBox.Text = this.smtpAccount.Email.Address;
			}

			if (this.smtpAccount.Server != null)
			{
				LoadServer(this.smtpAccount.Server);
			}

			if (this.smtpAccount.Credentials != null)
			{
				this.userNameTextBox.Text = this.smtpAccount.Credentials.UserName;
				this.passwordTextBox.Text = this.smtpAccount.Credentials.Password;
			}
		}

		private void LoadServer(SmtpServer server)
		{
			this.hostTextBox.Text = server.Host;
			// NumericUpDown rejects a Value outside Minimum and Maximum, so the port is clamped
			// first: 0 becomes 1 and 70000 becomes 65535.
			this.portNumericUpDown.Value = System.Math.Max(this.portNumericUpDown.Minimum, System.Math.Min(this.portNumericUpDown.Maximum, server.Port));
			this.sslCheckBox.Checked = server.UseSSL;
		}

		private void findServerLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (Dranefen.Global.Mail.SmtpProviderFinder finder = new Dranefen.Global.Mail.SmtpProviderFinder())
			{
				// Cancel, no selection or a provider without a configuration leaves the current
				// server fields untouched.
				if (finder.ShowDialog(this) == DialogResult.OK && finder.SelectedProvider != null && finder.SelectedProvider.Configuration != null)
				{
					LoadServer(finder.SelectedProvider.Configuration);
				}
			}
		}

		/// <summary>
		/// Places a caption and a text box on a 26-pixel row grid: row 3 puts the label at y 84 and
		/// the box at y 81.
		/// </summary>
		private TextBox AddRow(string caption, int row)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new System.Drawing.Point(3, 6 + row * 26);
			label.Text = caption;
			this.Controls.Add(label);

			TextBox textBox = new TextBox();
			textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBox.Location = new System.Drawing.Point(110, 3 + row * 26);
			// Reads the panel's Width at call time, so Size must be set before the first AddRow.
			// At 330 the box is 217 wide and stops 3 pixels short of the right edge, a margin the
			// Right anchor then keeps.
			textBox.Size = new System.Drawing.Size(this.Width - 113, 20);
			this.Controls.Add(textBox);
			return textBox;
		}

		#endregion

		#region Designer

		/// <summary>
		/// Row 4 is skipped by AddRow because the port spinner and SSL box are placed on it by
		/// hand; row 7 holds the link.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(330, 240);
			this.accountNameTextBox = AddRow("Account name:", 0);
			this.displayNameTextBox = AddRow("Your name:", 1);
			this.emailTextBox = AddRow("E-mail address:", 2);
			this.hostTextBox = AddRow("SMTP server:", 3);
			this.userNameTextBox = AddRow("User name:", 5);
			this.passwordTextBox = AddRow("Password:", 6);
			this.passwordTextBox.UseSystemPasswordChar = true;
			// 
			// portNumericUpDown
			// 
			Label portLabel = new Label();
			portLabel.AutoSize = true;
			portLabel.Location = new System.Drawing.Point(3, 6 + 4 * 26);
			portLabel.Text = "Port:";
			this.Controls.Add(portLabel);
			this.portNumericUpDown = new NumericUpDown();
			this.portNumericUpDown.Location = new System.Drawing.Point(110, 3 + 4 * 26);
			this.portNumericUpDown.Minimum = 1;
			this.portNumericUpDown.Maximum = 65535;
			this.portNumericUpDown.Value = 25;
			this.portNumericUpDown.Size = new System.Drawing.Size(70, 20);
			this.Controls.Add(this.portNumericUpDown);
			// 
			// sslCheckBox
			// 
			this.sslCheckBox = new CheckBox();
			this.sslCheckBox.AutoSize = true;
			this.sslCheckBox.Location = new System.Drawing.Point(190, 4 + 4 * 26);
			this.sslCheckBox.Text = "Use SSL";
			this.Controls.Add(this.sslCheckBox);
			// 
			// findServerLinkLabel
			// 
			this.findServerLinkLabel = new LinkLabel();
			this.findServerLinkLabel.AutoSize = true;
			this.findServerLinkLabel.Location = new System.Drawing.Point(110, 6 + 7 * 26);
			this.findServerLinkLabel.Text = "Find the server of my provider...";
			this.findServerLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.findServerLinkLabel_LinkClicked);
			this.Controls.Add(this.findServerLinkLabel);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
