namespace Dranefen.Mail
{
	/// <summary>
	/// A page of the SMTP account manager: hosts the configuration panel of one account.
	/// </summary>
	public class SmtpAccountHostedPanel : Dranefen.GUI.HostedPanel
	{
		#region Private fields

		private SmtpAccountConfigPanel smtpConfigPanel;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountHostedPanel"/> class.
		/// </summary>
		/// <param name="account">The account shown on this page.</param>
		public SmtpAccountHostedPanel(Dranefen.General.Mail.SmtpAccount account)
		{
			this.smtpConfigPanel = new SmtpAccountConfigPanel(account);
			this.smtpConfigPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.smtpConfigPanel);
			this.Text = account.AccountName;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the configuration panel of the account.
		/// </summary>
		public SmtpAccountConfigPanel SmtpConfigPanel
		{
			get { return this.smtpConfigPanel; }
		}

		#endregion
	}
}
