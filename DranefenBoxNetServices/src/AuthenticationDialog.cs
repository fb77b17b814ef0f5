/*
 * Runs a dialog that produces an AuthToken in one of two ways: registering a new account, or
 * signing in through the browser with a ticket. The dialog opens on the registration panel, and
 * loginLabel switches to the login panel. On the login panel, the site link asks BoxNetConnector
 * for a ticket and sign-in address, then offers to open or copy that address; either choice
 * enables continuing. Continuing exchanges the stored ticket for a token and closes with OK. If a
 * service call in the login steps throws, the error panel shows the exception message, and its
 * Back link returns to the login panel. _ticket and _authUrl are written only by the site-link
 * handler and read by the later steps, so that handler must run first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Authenticate user for external API service.
	/// </summary>
	public class AuthenticationDialog : SkinnedForm
	{
		// Fields
		private BoxNetConnector _boxNet;
		/// <summary>
		/// Null until the first successful fetch. Reassigned on each site-link click.
		/// </summary>
		private String _authUrl;
		/// <summary>
		/// Null until fetched. The continue step sends it to GetAuthToken.
		/// </summary>
		private string _ticket;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the registration, login and error panels. SelectedPanel decides which one is
		/// visible.
		/// </summary>
		private PanelsHost hostedPanels;
		private HostedPanel initialPanel;
		private HostedPanel errorPanel;
		private System.Windows.Forms.Panel topPanel;
		private Label titleLabel;
		private LinkLabel openInBrowserLabel;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem copyUrlToClipboardMenuItem;
		private ToolStripMenuItem openInBrowserMenuItem;
		private LinkLabel backButtomLabel;
		private Label genericErrorMessage;
		private Label errorHeaderText;
		private LinkLabel nextButtonLabel;
		private HostedPanel registerNewAccountPanel;
		private LinkLabel loginLabel;
		private TextBox txtProfileConfEmail;
		private Dranefen.GUI.Button btnCreateProfile;
		private TextBox txtProfileConfPwd;
		private TextBox txtProfileEmail;
        private System.Windows.Forms.Label label1;
		private Label lblPhone;
		private Label lblProfileEmail;
		private Label lblEmail;
		private System.Windows.Forms.PictureBox imgBoxLogo;
		private Dranefen.GUI.Button skinnedButton1;
		private Label label2;
		/// <summary>
		/// Assigned only after a service call returns, so a call that throws leaves the earlier
		/// value in place.
		/// </summary>
		private AuthToken _authenticationToken;
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public AuthenticationDialog()
		{
			// Instantiate BoxNet service for leter user.
			_boxNet = new BoxNetConnector("YOUR_BOXNET_API_KEY", null);

			// Initialize dialog components.
			this.InitializeComponent();

			// Set active panel.
			this.SetActivePanel("Register New Account", this.registerNewAccountPanel);
		}

		/// <summary>
		/// Returns the login panel to its first step: the site link is usable again and continuing
		/// stays blocked until a new sign-in address is opened or copied.
		/// </summary>
		private void EnableInitialPage()
		{
			this.openInBrowserLabel.Enabled = true;
			// Disabling continue forces another site-link click, which fetches a new ticket before
			// GetAuthToken can run again.
			this.nextButtonLabel.Enabled = false;
		}

		/// <summary>
		/// Continuing is enabled and the Back button hidden only once the address is on the
		/// clipboard. Clipboard.SetText throws on a null or empty string, so this fails if no
		/// address has been fetched yet.
		/// </summary>
		private void CopyAuthUrlToClipboard()
		{
			try
			{
				Clipboard.SetText(this._authUrl);
				this.openInBrowserLabel.Enabled = false;
				this.nextButtonLabel.Enabled = true;
                // Hiding Back here is the same step the browser menu item takes, so both menu
                // choices leave the panel in one state.
                this.skinnedButton1.Visible = false;
			}
			catch
			{
				// Puts the links back to their first-step state so a failed copy cannot leave
				// continuing enabled.
				this.openInBrowserLabel.Enabled = true;
				this.nextButtonLabel.Enabled = false;
                this.skinnedButton1.Visible = true;
				DialogResultType result = MsgBox.Show("Was unable to copy the user's authentication URL to the clipboard. Try again?", "Box.net Web Services", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, this);
				if (result == DialogResultType.Yes)
				{
					// Each retry calls this method again, so repeated failures nest one call per
					// Yes answer.
					CopyAuthUrlToClipboard();
				}
			}
		}

		/// <summary>
		/// Fetches a fresh ticket and sign-in address on every click. The next step reuses this
		/// same ticket, so both steps must use the one fetched most recently.
		/// </summary>
		private void openInBrowserLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The ticket is stored before the address is requested. If GetAuthUrl throws, _ticket
			// holds the new ticket while _authUrl keeps its previous value.
			try
			{
				// Show cursor.
				this.Cursor = Cursors.WaitCursor;

				// Get ticket.
				this._ticket = _boxNet.GetTicket();

				// Get authentication URL.
				this._authUrl = _boxNet.GetAuthUrl(this._ticket);

				// Show context menu.
				this.contextMenuStrip.Show(this.openInBrowserLabel, this.openInBrowserLabel.Width/2, this.openInBrowserLabel.Height/2);
			}
			catch (Exception exc)
			{
				// The context menu is never shown on failure, because Show comes after both
				// service calls.
				this.SetErrorMessage(exc);
				this.SetActivePanel("Accessing Hosting Services", this.errorPanel);
			}
			finally
			{
				// Restore mouse cursor.
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A failure to start the browser is ignored.
		/// </summary>
		private void OpenInBrowserMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Launch app website
				Process.Start(this._authUrl);
			}
			catch
			{
			}
			finally
			{
				// Runs even if the browser failed to start, so the user can still copy the address
				// by other means and continue.
				this.openInBrowserLabel.Enabled = false;
				this.nextButtonLabel.Enabled = true;
                this.skinnedButton1.Visible = false;                
            }
		}

		private void CopyUrlToClipboard_Click(object sender, EventArgs e)
		{
			// Passes the menu click to the shared copy routine, which also handles its own retry
			// prompt.
			this.CopyAuthUrlToClipboard();
		}
		
		/// <summary>
		/// Only the title and the visible panel change. Field contents on other panels are kept.
		/// </summary>
		private void SetActivePanel(string titleText, HostedPanel newPanel)
		{
			//
			// Set new panel titles.
			//
			this.titleLabel.Text = titleText;

			//
			// Switch panels.
			//
			this.hostedPanels.SelectedPanel = newPanel;
		}

		/// <summary>
		/// Gets the result token returned by web service after login.
		/// </summary>
		public AuthToken AuthToken
		{
			get
			{
				return this._authenticationToken;
			}
		}

		private void SetAuthenticationToken(AuthToken value)
		{
			// Every token assignment in the dialog goes through this setter; the public AuthToken
			// property has no setter.
			this._authenticationToken = value;
		}

		/// <summary>
		/// Wired to Click rather than LinkClicked, so a click anywhere on the label runs this. The
		/// ticket comes from the site-link step, and the token is only valid after the user has
		/// signed in with that ticket in the browser.
		/// </summary>
		private void nextButtonLabel_LinkClicked(object sender, EventArgs e)
		{
			// If the user has not finished signing in, GetAuthToken may throw. The token then
			// stays unchanged, the dialog stays open and the error panel appears.
			try
			{
				// Show cursor.
				this.Cursor = Cursors.WaitCursor;

				// Get authentication token.
				AuthToken token = _boxNet.GetAuthToken(this._ticket);
				SetAuthenticationToken(token);

				//
				// Authentication done. Close form.
				//
				this.DialogResult = DialogResult.OK;
				// The token is stored before closing so that AuthToken is set when the caller sees
				// OK.
				this.Close();
			}
			catch (Exception exc)
			{
				this.SetErrorMessage(exc);
				// From here, the error panel's Back link resets the links, so retrying starts
				// again with a fresh ticket.
				this.SetActivePanel("Accessing Hosting Services", this.errorPanel);
			}
			finally
			{
				// Restore mouse cursor.
				this.Cursor = Cursors.Default;
			}
		}

		private void SetErrorMessage(Exception exception)
		{
			// Replaces the default explanation in the designer. Later errors overwrite it; the
			// default text is not restored.
			this.genericErrorMessage.Text = exception.Message;
		}

		/// <summary>
		/// Closes with OK without setting a token, so callers must check AuthToken for null rather
		/// than rely on the dialog result.
		/// </summary>
		private void skipBoxNetButtonLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Resets the link states because an error may have happened after continuing was enabled.
		/// </summary>
		private void backButtomLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The reset runs before the switch, so the login panel is never shown with continue
			// still enabled.
			this.EnableInitialPage();

			SetActivePanel("Login To BoxNet", this.initialPanel);
		}

		private void loginLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Unlike the error panel's Back, this does not reset link states, so any enabled
            // continue link stays enabled.
            SetActivePanel("Login To BoxNet", this.initialPanel);
		}

		/// <summary>
		/// Checks run in order and stop at the first failure: email present, password present,
		/// confirmation equal, email accepted by the service, then registration.
		/// </summary>
		private void btnCreateProfile_Click(object sender, EventArgs e)
		{
			// Validate email
			if (!String.IsNullOrEmpty(this.txtProfileEmail.Text) == false)
			{
				MsgBox.Show("Email is a mandatory field and cannot be blank.",
					"Box.net Web Services",
					MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
				// Returning here means no service call is made for a blank email.
				return;
			}

			// validate password
			if (!String.IsNullOrEmpty(this.txtProfileConfPwd.Text) == false)
			{
				MsgBox.Show("Password is a mandatory field and cannot be blank.",
					"Box.net Web Services",
					MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
				// Only the first password box is checked for blank. An empty confirmation is
				// caught by the equality check that follows.
				return;
			}

			// validate confirmation password
			if (this.txtProfileConfPwd.Text != this.txtProfileConfEmail.Text)
			{
				// The comparison is ordinal and case-sensitive. Example: "Secret" and "secret"
				// differ, so the message shows and registration stops.
				MsgBox.Show("Password confirmation doesn't match.",
					"Box.net Web Services",
					MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
				return;
			}

			// validate email
			try
			{
				// Any exception counts as rejection. Its message is appended to the prompt, and
				// the fields stay filled for editing.
				_boxNet.VerifyRegistrationEmail(this.txtProfileEmail.Text);
			}
			catch (Exception exc)
			{
				MsgBox.Show(String.Format("This email can't be used: {0}", exc.Message),
					"Box.net Web Services",					
					MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
				return;
			}

			// create new account
			try
			{
				// On failure the dialog stays on the registration panel with its fields intact, so
				// the user can change them and try again.
				NewUserInfo response = _boxNet.RegisterNewUser(this.txtProfileEmail.Text, this.txtProfileConfPwd.Text);
				// A newly registered user has no login ticket, so the token carries a null ticket.
				this.SetAuthenticationToken(new AuthToken(null, response.AuthToken, response.User));
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			catch (Exception exc)
			{
				MsgBox.Show(String.Format("There was a problem creating the account: {0}", exc.Message),
					"Box.net Web Services",					
					MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
			}
		}

        /// <summary>
        /// Also returns OK with AuthToken left null.
        /// </summary>
        private void btnCancelNewProfile_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void skinnedButton1_Click(object sender, EventArgs e)
        {
            // Returns to registration without clearing the login state, so a ticket fetched
            // earlier is kept.
            this.SetActivePanel("Register New Account", this.registerNewAccountPanel);
        }

        protected override void Dispose(bool disposing)
        {
            // The context menu strip was created with this container, so disposing the container
            // releases the menu too.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks the three panels inside hostedPanels and starts with the registration panel
        /// selected. The continue link starts disabled, and every event handler in the dialog is
        /// attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthenticationDialog));
            this.topPanel = new System.Windows.Forms.Panel();
            this.imgBoxLogo = new System.Windows.Forms.PictureBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.hostedPanels = new Dranefen.GUI.PanelsHost();
            this.registerNewAccountPanel = new Dranefen.GUI.HostedPanel();
            this.txtProfileConfEmail = new System.Windows.Forms.TextBox();
            this.lblPhone = new System.Windows.Forms.Label();
            this.btnCreateProfile = new Dranefen.GUI.Button();
            this.txtProfileConfPwd = new System.Windows.Forms.TextBox();
            this.txtProfileEmail = new System.Windows.Forms.TextBox();
            this.lblProfileEmail = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.loginLabel = new System.Windows.Forms.LinkLabel();
            this.initialPanel = new Dranefen.GUI.HostedPanel();
            this.skinnedButton1 = new Dranefen.GUI.Button();
            this.nextButtonLabel = new System.Windows.Forms.LinkLabel();
            this.openInBrowserLabel = new System.Windows.Forms.LinkLabel();
            this.errorPanel = new Dranefen.GUI.HostedPanel();
            this.genericErrorMessage = new System.Windows.Forms.Label();
            this.errorHeaderText = new System.Windows.Forms.Label();
            this.backButtomLabel = new System.Windows.Forms.LinkLabel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openInBrowserMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyUrlToClipboardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.ContainerPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgBoxLogo)).BeginInit();
            this.hostedPanels.SuspendLayout();
            this.registerNewAccountPanel.SuspendLayout();
            this.initialPanel.SuspendLayout();
            this.errorPanel.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.hostedPanels);
            this.ContainerPanel.Controls.Add(this.topPanel);
            this.ContainerPanel.Size = new System.Drawing.Size(367, 301);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.imgBoxLogo);
            this.topPanel.Controls.Add(this.titleLabel);
            this.topPanel.Controls.Add(this.label2);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(367, 34);
            this.topPanel.TabIndex = 2;
            // 
            // imgBoxLogo
            // 
            this.imgBoxLogo.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.imgBoxLogo.Image = global::Dranefen.BoxNetServices.Properties.Resources.BoxNetLogo2;
            this.imgBoxLogo.Location = new System.Drawing.Point(328, 5);
            this.imgBoxLogo.Name = "imgBoxLogo";
            this.imgBoxLogo.Size = new System.Drawing.Size(36, 21);
            this.imgBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgBoxLogo.TabIndex = 6;
            this.imgBoxLogo.TabStop = false;
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(124)))), ((int)(((byte)(183)))));
            this.titleLabel.Location = new System.Drawing.Point(5, 9);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(240, 16);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Login To BoxNet";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label2.Location = new System.Drawing.Point(274, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "Powered by";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // hostedPanels
            // 
            this.hostedPanels.Controls.Add(this.registerNewAccountPanel);
            this.hostedPanels.Controls.Add(this.initialPanel);
            this.hostedPanels.Controls.Add(this.errorPanel);
            this.hostedPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hostedPanels.Location = new System.Drawing.Point(0, 34);
            this.hostedPanels.Name = "hostedPanels";
            this.hostedPanels.SelectedIndex = 0;
            this.hostedPanels.SelectedPanel = this.registerNewAccountPanel;
            this.hostedPanels.Size = new System.Drawing.Size(367, 267);
            this.hostedPanels.TabIndex = 0;
            // 
            // registerNewAccountPanel
            // 
            this.registerNewAccountPanel.Controls.Add(this.label1);
            this.registerNewAccountPanel.Controls.Add(this.txtProfileConfEmail);
            this.registerNewAccountPanel.Controls.Add(this.lblPhone);
            this.registerNewAccountPanel.Controls.Add(this.btnCreateProfile);
            this.registerNewAccountPanel.Controls.Add(this.txtProfileConfPwd);
            this.registerNewAccountPanel.Controls.Add(this.txtProfileEmail);
            this.registerNewAccountPanel.Controls.Add(this.lblProfileEmail);
            this.registerNewAccountPanel.Controls.Add(this.lblEmail);
            this.registerNewAccountPanel.Controls.Add(this.loginLabel);
            this.registerNewAccountPanel.Image = null;
            this.registerNewAccountPanel.Location = new System.Drawing.Point(0, 0);
            this.registerNewAccountPanel.Name = "registerNewAccountPanel";
            this.registerNewAccountPanel.Size = new System.Drawing.Size(367, 267);
            this.registerNewAccountPanel.TabFontColor = System.Drawing.Color.Empty;
            this.registerNewAccountPanel.Text = "hostedPanel1";
            // 
            // txtProfileConfEmail
            // 
            this.txtProfileConfEmail.Location = new System.Drawing.Point(121, 129);
            this.txtProfileConfEmail.Name = "txtProfileConfEmail";
            this.txtProfileConfEmail.Size = new System.Drawing.Size(239, 20);
            this.txtProfileConfEmail.TabIndex = 2;
            this.txtProfileConfEmail.UseSystemPasswordChar = true;
            // 
            // lblPhone
            // 
            this.lblPhone.AutoSize = true;
            this.lblPhone.Location = new System.Drawing.Point(19, 133);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new System.Drawing.Size(99, 13);
            this.lblPhone.TabIndex = 5;
            this.lblPhone.Text = "Confirm password:";
            // 
            // btnCreateProfile
            // 
            this.btnCreateProfile.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.btnCreateProfile.Image = null;
            this.btnCreateProfile.Location = new System.Drawing.Point(266, 157);
            this.btnCreateProfile.Name = "btnCreateProfile";
            this.btnCreateProfile.Size = new System.Drawing.Size(94, 22);
            this.btnCreateProfile.SkinPath = "Theme/skin";
            this.btnCreateProfile.TabIndex = 3;
            this.btnCreateProfile.Text = "Create profile";
            this.btnCreateProfile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnCreateProfile.Click += new System.EventHandler(this.btnCreateProfile_Click);
            // 
            // txtProfileConfPwd
            // 
            this.txtProfileConfPwd.Location = new System.Drawing.Point(121, 106);
            this.txtProfileConfPwd.Name = "txtProfileConfPwd";
            this.txtProfileConfPwd.Size = new System.Drawing.Size(239, 20);
            this.txtProfileConfPwd.TabIndex = 1;
            this.txtProfileConfPwd.UseSystemPasswordChar = true;
            // 
            // txtProfileEmail
            // 
            this.txtProfileEmail.Location = new System.Drawing.Point(121, 83);
            this.txtProfileEmail.Name = "txtProfileEmail";
            this.txtProfileEmail.Size = new System.Drawing.Size(239, 20);
            this.txtProfileEmail.TabIndex = 0;
            // 
            // lblProfileEmail
            // 
            this.lblProfileEmail.AutoSize = true;
            this.lblProfileEmail.Location = new System.Drawing.Point(19, 110);
            this.lblProfileEmail.Name = "lblProfileEmail";
            this.lblProfileEmail.Size = new System.Drawing.Size(57, 13);
            this.lblProfileEmail.TabIndex = 2;
            this.lblProfileEmail.Text = "Password:";
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new System.Drawing.Point(19, 87);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(35, 13);
            this.lblEmail.TabIndex = 2;
            this.lblEmail.Text = "Email:";
            // 
            // loginLabel
            // 
            this.loginLabel.AutoSize = true;
            this.loginLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginLabel.LinkArea = new System.Windows.Forms.LinkArea(31, 4);
            this.loginLabel.Location = new System.Drawing.Point(74, 219);
            this.loginLabel.Name = "loginLabel";
            this.loginLabel.Size = new System.Drawing.Size(218, 21);
            this.loginLabel.TabIndex = 4;
            this.loginLabel.TabStop = true;
            this.loginLabel.Text = "Go back to Box.Net hosting login";
            this.loginLabel.UseCompatibleTextRendering = true;
            this.loginLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.loginLabel_LinkClicked);
            // 
            // initialPanel
            // 
            this.initialPanel.Controls.Add(this.skinnedButton1);
            this.initialPanel.Controls.Add(this.nextButtonLabel);
            this.initialPanel.Controls.Add(this.openInBrowserLabel);
            this.initialPanel.Image = null;
            this.initialPanel.Location = new System.Drawing.Point(0, 0);
            this.initialPanel.Name = "initialPanel";
            this.initialPanel.Size = new System.Drawing.Size(367, 267);
            this.initialPanel.TabFontColor = System.Drawing.Color.Empty;
            this.initialPanel.Text = "hostedPanel1";
            // 
            // skinnedButton1
            // 
            this.skinnedButton1.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.skinnedButton1.Image = null;
            this.skinnedButton1.Location = new System.Drawing.Point(250, 239);
            this.skinnedButton1.Name = "skinnedButton1";
            this.skinnedButton1.Size = new System.Drawing.Size(80, 22);
            this.skinnedButton1.SkinPath = "Theme/skin";
            this.skinnedButton1.TabIndex = 2;
            this.skinnedButton1.Text = "Back";
            this.skinnedButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.skinnedButton1.Click += new System.EventHandler(this.skinnedButton1_Click);
            // 
            // nextButtonLabel
            // 
            this.nextButtonLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.nextButtonLabel.AutoSize = true;
            this.nextButtonLabel.Enabled = false;
            this.nextButtonLabel.LinkArea = new System.Windows.Forms.LinkArea(8, 21);
            this.nextButtonLabel.Location = new System.Drawing.Point(71, 135);
            this.nextButtonLabel.Name = "nextButtonLabel";
            this.nextButtonLabel.Size = new System.Drawing.Size(147, 18);
            this.nextButtonLabel.TabIndex = 1;
            this.nextButtonLabel.TabStop = true;
            this.nextButtonLabel.Text = "Continue after login (click here).";
            this.nextButtonLabel.UseCompatibleTextRendering = true;
            this.nextButtonLabel.Click += new System.EventHandler(this.nextButtonLabel_LinkClicked);
            // 
            // openInBrowserLabel
            // 
            this.openInBrowserLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.openInBrowserLabel.AutoSize = true;
            this.openInBrowserLabel.LinkArea = new System.Windows.Forms.LinkArea(8, 39);
            this.openInBrowserLabel.Location = new System.Drawing.Point(71, 118);
            this.openInBrowserLabel.Name = "openInBrowserLabel";
            this.openInBrowserLabel.Size = new System.Drawing.Size(215, 18);
            this.openInBrowserLabel.TabIndex = 0;
            this.openInBrowserLabel.TabStop = true;
            this.openInBrowserLabel.Text = "Go to BoxNet site (click here).";
            this.openInBrowserLabel.UseCompatibleTextRendering = true;
            this.openInBrowserLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.openInBrowserLabel_LinkClicked);
            // 
            // errorPanel
            // 
            this.errorPanel.Controls.Add(this.genericErrorMessage);
            this.errorPanel.Controls.Add(this.errorHeaderText);
            this.errorPanel.Controls.Add(this.backButtomLabel);
            this.errorPanel.Image = null;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Size = new System.Drawing.Size(367, 267);
            this.errorPanel.TabFontColor = System.Drawing.Color.Empty;
            this.errorPanel.Text = "hostedPanel2";
            // 
            // genericErrorMessage
            // 
            this.genericErrorMessage.Location = new System.Drawing.Point(9, 71);
            this.genericErrorMessage.Name = "genericErrorMessage";
            this.genericErrorMessage.Size = new System.Drawing.Size(317, 51);
            this.genericErrorMessage.TabIndex = 2;
            this.genericErrorMessage.Text = "If this error is recurrent, then there is possibly a problem in our servers. Plea" +
                "se check again later. Whichever the case is, please accept our apologies for any" +
                " inconvenience.";
            this.genericErrorMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // errorHeaderText
            // 
            this.errorHeaderText.Location = new System.Drawing.Point(7, 41);
            this.errorHeaderText.Name = "errorHeaderText";
            this.errorHeaderText.Size = new System.Drawing.Size(317, 30);
            this.errorHeaderText.TabIndex = 1;
            this.errorHeaderText.Text = "There was an unexpected error talking to our hosting server.";
            // 
            // backButtomLabel
            // 
            this.backButtomLabel.AutoSize = true;
            this.backButtomLabel.LinkArea = new System.Windows.Forms.LinkArea(6, 4);
            this.backButtomLabel.Location = new System.Drawing.Point(237, 130);
            this.backButtomLabel.Name = "backButtomLabel";
            this.backButtomLabel.Size = new System.Drawing.Size(93, 18);
            this.backButtomLabel.TabIndex = 0;
            this.backButtomLabel.TabStop = true;
            this.backButtomLabel.Text = "Back (click here)";
            this.backButtomLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.backButtomLabel.UseCompatibleTextRendering = true;
            this.backButtomLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.backButtomLabel_LinkClicked);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openInBrowserMenuItem,
            this.copyUrlToClipboardMenuItem});
            this.contextMenuStrip.Name = "ContextMenuSkin";
            this.contextMenuStrip.Size = new System.Drawing.Size(254, 48);
            // 
            // openInBrowserMenuItem
            // 
            this.openInBrowserMenuItem.Name = "openInBrowserMenuItem";
            this.openInBrowserMenuItem.Size = new System.Drawing.Size(253, 22);
            this.openInBrowserMenuItem.Text = "Open Website in a Browser";
            this.openInBrowserMenuItem.Click += new System.EventHandler(this.OpenInBrowserMenuItem_Click);
            // 
            // copyUrlToClipboardMenuItem
            // 
            this.copyUrlToClipboardMenuItem.Name = "copyUrlToClipboardMenuItem";
            this.copyUrlToClipboardMenuItem.Size = new System.Drawing.Size(253, 22);
            this.copyUrlToClipboardMenuItem.Text = "Copy Box.net URL to Clipboard";
            this.copyUrlToClipboardMenuItem.Click += new System.EventHandler(this.CopyUrlToClipboard_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(121, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "User profile information";
            // 
            // AuthenticationDialog
            // 
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(377, 333);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AuthenticationDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Authentication";
            this.Controls.SetChildIndex(this.ContainerPanel, 0);
            this.ContainerPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgBoxLogo)).EndInit();
            this.hostedPanels.ResumeLayout(false);
            this.registerNewAccountPanel.ResumeLayout(false);
            this.registerNewAccountPanel.PerformLayout();
            this.initialPanel.ResumeLayout(false);
            this.initialPanel.PerformLayout();
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }		
	}
}
