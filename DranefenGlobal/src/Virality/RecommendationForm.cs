/*
 * Collects recipients, the sender's name and email, and a message, then either sends a
 * recommendation through a Recommender (Send button) or asks a MessageGenerator for a subject and
 * body that open in a mail composer (the link under the buttons). Both components report back
 * through events, and every handler returns to the form's thread, restores the cursor and
 * re-enables Send. The sender details, message and details-panel visibility are read from
 * MainApplication.Configuration in the constructor and written back by SaveConfig once a request
 * has started. Closing the form aborts both components, and RecommendationSendFailed carries the
 * code and text of a failed send.
 */
using Dranefen.Global.Mail;

namespace Dranefen.Global.Virality
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Dranefen.General.Mail;
	using Dranefen.GUI;

	/// <summary>
	/// Dialog that collects recipients, sender details and a message, and remembers those details
	/// in the application configuration.
	/// </summary>
	public class RecommendationForm : SkinnedForm
	{
		private System.ComponentModel.IContainer components;

		private EmailRecipentsEditor recipentsEditor;
		private System.Windows.Forms.Panel bottomButtonsPanel;
		private Dranefen.GUI.Button buttonCancel;
		private Dranefen.GUI.Button buttonOk;
		private Dranefen.GUI.GroupBox messageGroupBox;
		private Dranefen.GUI.GroupBox detailsGroupBox;
		private System.Windows.Forms.TextBox recommenderEmailTextBox;
		private System.Windows.Forms.Label recommenderFromLabel;
		private System.Windows.Forms.TextBox recommenderNameTextBox;
		private System.Windows.Forms.Label recommenderNameLabel;
		private System.Windows.Forms.TextBox messageTextBox;
		private System.Windows.Forms.LinkLabel detailLink;
		private Dranefen.GUI.Controls.ControlHider detailsControlHider;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.Panel hiderButtonPanel;
		private System.Windows.Forms.Label toggleLabel;

		/// <summary>
		/// One Recommender and one MessageGenerator per form; the constructor subscribes to their
		/// events, and both are aborted on cancel and on every close.
		/// </summary>
		private Recommender _recommender = new Recommender();
		/// <summary>
		/// This text is compared by exact match in five places: the two selection handlers, the
		/// empty-string swap before Send and Generate, and the check in SaveConfig. Because an
		/// unchanged default is swapped for an empty string, this text itself never reaches Send or
		/// Generate.
		/// </summary>
		private String dfltMsg = "Check out %link% This essay was easy to download, and was created by the GMAT experts at LANRITOR - you can,too!";
		private MessageGenerator _messageGenerator = new MessageGenerator();

		public RecommendationForm()
		{
			// Must run first, because the event wiring and configuration loading below use
			// controls that are created here.
			InitializeComponent();

			// Wireout events
			_recommender.RecommendationSent += new EventHandler(_recommender_RecommendationSent);
			_recommender.RecommendationFailed += new EventHandler<RecommendationSendFailed>(_recommender_RecommendationFailed);
			_messageGenerator.MessageGenerated += new EventHandler<MessageGeneratedEventArgs>(_messageGenerator_MessageGenerated);
			_messageGenerator.MessageGenerationFailed += new EventHandler<MessageGenerationFailedEventArgs>(_messageGenerator_MessageGenerationFailed);


			// The stored values are loaded before the empty check below, so a stored message takes
			// precedence over dfltMsg.
			recommenderNameTextBox.Text = MainApplication.Configuration.RecommenderName;
			recommenderEmailTextBox.Text = MainApplication.Configuration.RecommenderEmail;
			messageTextBox.Text = MainApplication.Configuration.RecommenderMessage;
			detailsPanel.Visible = MainApplication.Configuration.ShowRecommenderDetails;

			// A null or empty stored message falls back to the default text.
			if(String.IsNullOrEmpty(messageTextBox.Text))
			{
				messageTextBox.Text = dfltMsg;
			}
		}

		private void _messageGenerator_MessageGenerationFailed(object sender, MessageGenerationFailedEventArgs e)
		{
			// These events can be raised off the UI thread. Invoke re-runs the handler on the
			// form's thread, and the return stops this call from also touching controls.
			if (InvokeRequired)
			{
				Invoke (new EventHandler<MessageGenerationFailedEventArgs> (_messageGenerator_MessageGenerationFailed), new object[] { sender, e });
				return;
			}
            // A null Error formats as empty text, giving "Error has occured: . Please try again.".
            String neMsg = string.Format ("Error has occured: {0}. Please try again.", e.Error);
			MsgBox.Show (neMsg, "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
			// The same lock on the form is taken in buttonOk_Click and UseGmailTips_LinkClicked
			// when they disable Send, and in the other handlers that re-enable it.
			lock (this)
			{
				Cursor = Cursors.Default;
				buttonOk.Enabled = true;
			}

		}

		private void _messageGenerator_MessageGenerated(object sender, MessageGeneratedEventArgs e)
		{
			//display message to the user
			if (InvokeRequired)
			{
				Invoke (new EventHandler<MessageGeneratedEventArgs> (_messageGenerator_MessageGenerated), new object[] { sender, e });
				return;
			}
			// The composer is prefilled with the generated subject and body; ShowDialog blocks
			// until the user dismisses it.
			MapiMailComposer mmc = new MapiMailComposer (e.Subject, e.Body);
			mmc.ShowDialog ();
			// The dialog closes with OK once the composer is dismissed, whatever the user did
			// there.
			DialogResult = DialogResult.OK;
			Close ();
		}

		private void _recommender_RecommendationFailed (object sender, RecommendationSendFailed e)
		{
			if (InvokeRequired)
			{
				Invoke (new EventHandler<RecommendationSendFailed> (_recommender_RecommendationFailed), new object[] { sender, e });
				return;
			}
			// Only the Error text is shown; the Code of the event args is not read here.
			String neMsg = String.Format ("Error has occured {0}. Please try again.", e.Error);
			MsgBox.Show (neMsg, "Mail server error",
				MessageBoxButtons.OK, MessageBoxIcon.Error, this);
			lock (this)
			{
				Cursor = Cursors.Default;
				buttonOk.Enabled = true;
			}
		}

		private void _recommender_RecommendationSent(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke (new EventHandler (_recommender_RecommendationSent), new object[] { sender, e });
				return;
			}
			MsgBox.Show ("Recommendations sent successfully.", Text,
				MessageBoxButtons.OK, MessageBoxIcon.Information, this);
			lock(this)
			{
				Cursor = Cursors.Default;
				buttonOk.Enabled = true;
			}

		    // Typed addresses are recorded only after a successful send.
		    GlobalConfiguration.UpdateTypedAddresses(recipentsEditor.GetRecipients());
			DialogResult = DialogResult.OK;
			Close();
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			lock(this)
			{
				Cursor = Cursors.AppStarting;
				// Stays disabled until a sent or failed handler turns it back on, which blocks a
				// second send while one is pending.
				buttonOk.Enabled = false;
			}

			// Only a null or empty name falls back to "A friend"; a name of spaces is sent as
			// typed.
			string displayName = String.IsNullOrEmpty(recommenderNameTextBox.Text)
				? "A friend"
				: recommenderNameTextBox.Text;

		    // Stays null when the editor returns no list, and null is what Send then receives.
		    string[] recipients = null;
		    // The editor is read again in the sent handler, so the addresses recorded there are
		    // whatever the editor holds at that moment.
		    var recData = recipentsEditor.GetRecipients();

            if (recData != null)
            {
                // The array is sized from Count and filled in enumeration order; three recipients
                // give a three-element array of their Address values, and an empty list gives an
                // empty array rather than null.
                recipients = new string[recData.Count];
                int i = 0;
                foreach (var recipent in recData)
                {
                    recipients[i++] = recipent.Address;
                }
            }

			// An unchanged default message is passed as an empty string. Send and Generate use the
			// same rule, and both compare against dfltMsg by exact text.
			_recommender.Send(displayName,
				recommenderEmailTextBox.Text,
				recipients,
                messageTextBox.Text == dfltMsg ? string.Empty : messageTextBox.Text,
				true);
			// This runs as soon as Send returns, so the sender details are kept whether the sent
			// or the failed event follows.
			SaveConfig();
		}

		/// <summary>
		/// This path hands no recipients to the generator and opens a prepared mail instead of
		/// sending.
		/// </summary>
		private void UseGmailTips_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			lock(this)
			{
				Cursor = Cursors.AppStarting;
				buttonOk.Enabled = false;
			}
			string displayName = String.IsNullOrEmpty(recommenderNameTextBox.Text)
				? "A friend"
				: recommenderNameTextBox.Text;

			// Unlike Send, Generate takes no recipient list, and success ends in the composer
			// rather than a confirmation box.
			_messageGenerator.Generate(displayName,
				recommenderEmailTextBox.Text, 
                messageTextBox.Text == dfltMsg ? string.Empty : messageTextBox.Text,
				true);
            SaveConfig();
		}

		private void detailsPanelVisibleChanged(object sender, EventArgs e)
		{
			// Keeps the toggle caption in step with the panel, whether the ControlHider or the
			// constructor changes the panel's visibility.
			toggleLabel.Text = detailsPanel.Visible
				? "Hide %link% Details"
				: "Show %link% Details";
		}

		/// <summary>
		/// Writes four settings: the name and email as typed, the message unless it is the default,
		/// and whether the details panel is showing.
		/// </summary>
		private void SaveConfig()
		{
			MainApplication.Configuration.RecommenderName = recommenderNameTextBox.Text;
			MainApplication.Configuration.RecommenderEmail = recommenderEmailTextBox.Text;

			// The default text is never stored, so a message saved earlier stays in the
			// configuration when the box is reset to the default.
			if(messageTextBox.Text != dfltMsg)
				MainApplication.Configuration.RecommenderMessage = messageTextBox.Text;

			MainApplication.Configuration.ShowRecommenderDetails = detailsPanel.Visible;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Both are aborted even though at most one request was started; Close then runs
			// OnClosing, which aborts them again.
			_recommender.Abort ();
			_messageGenerator.Abort ();
			// The designer also sets this button's DialogResult to Cancel and makes it the form's
			// CancelButton, so Escape reaches this handler as well.
			this.DialogResult = DialogResult.Cancel;
			Close ();
		}

		/// <summary>
		/// Base OnClosing is called after the aborts, so a Closing handler that cancels the close
		/// still finds both requests stopped.
		/// </summary>
		protected override void OnClosing (CancelEventArgs e)
		{
			// Runs on every close, including after a successful send.
			_recommender.Abort();
			_messageGenerator.Abort ();
			base.OnClosing (e);
		}


		private void messageTextBox_Enter(object sender, System.EventArgs e)
		{
			// Selecting the default text lets the first keystroke replace it entirely, while a
			// user's own message keeps the caret where it lands.
			if(messageTextBox.Text == dfltMsg)
			{
				messageTextBox.SelectAll();
			}
		}

		private void messageTextBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clicking places the caret after Enter has selected the text, so the default is
			// selected again here.
			if(messageTextBox.Text == dfltMsg)
			{
				messageTextBox.SelectAll();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only on an explicit Dispose; a finalizer call
			// (disposing false) goes straight to the base.
			if( disposing ) 
			{
				if( components != null )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecommendationForm));
            this.messageGroupBox = new Dranefen.GUI.GroupBox();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.bottomButtonsPanel = new System.Windows.Forms.Panel();
            this.detailLink = new System.Windows.Forms.LinkLabel();
            this.buttonCancel = new Dranefen.GUI.Button();
            this.buttonOk = new Dranefen.GUI.Button();
            this.detailsGroupBox = new Dranefen.GUI.GroupBox();
            this.recommenderEmailTextBox = new System.Windows.Forms.TextBox();
            this.recommenderFromLabel = new System.Windows.Forms.Label();
            this.recommenderNameTextBox = new System.Windows.Forms.TextBox();
            this.recommenderNameLabel = new System.Windows.Forms.Label();
            this.detailsPanel = new System.Windows.Forms.Panel();
            this.detailsControlHider = new Dranefen.GUI.Controls.ControlHider();
            this.hiderButtonPanel = new System.Windows.Forms.Panel();
            this.toggleLabel = new System.Windows.Forms.Label();
            this.recipentsEditor = new EmailRecipentsEditor();
            this.ContainerPanel.SuspendLayout();
            this.messageGroupBox.SuspendLayout();
            this.bottomButtonsPanel.SuspendLayout();
            this.detailsGroupBox.SuspendLayout();
            this.detailsPanel.SuspendLayout();
            this.hiderButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.recipentsEditor);
            this.ContainerPanel.Controls.Add(this.hiderButtonPanel);
            this.ContainerPanel.Controls.Add(this.detailsPanel);
            this.ContainerPanel.Controls.Add(this.bottomButtonsPanel);
            this.ContainerPanel.Size = new System.Drawing.Size(490, 368);
            // 
            // messageGroupBox
            // 
            this.messageGroupBox.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.messageGroupBox.Controls.Add(this.messageTextBox);
            this.messageGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageGroupBox.Location = new System.Drawing.Point(252, 0);
            this.messageGroupBox.Name = "messageGroupBox";
            this.messageGroupBox.Size = new System.Drawing.Size(238, 74);
            this.messageGroupBox.TabIndex = 2;
            this.messageGroupBox.Text = "Message";
            // 
            // messageTextBox
            // 
            this.messageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.messageTextBox.Location = new System.Drawing.Point(14, 18);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.Size = new System.Drawing.Size(208, 42);
            this.messageTextBox.TabIndex = 0;
            this.messageTextBox.Enter += new System.EventHandler(this.messageTextBox_Enter);
            this.messageTextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.messageTextBox_MouseUp);
            // 
            // bottomButtonsPanel
            // 
            this.bottomButtonsPanel.Controls.Add(this.detailLink);
            this.bottomButtonsPanel.Controls.Add(this.buttonCancel);
            this.bottomButtonsPanel.Controls.Add(this.buttonOk);
            this.bottomButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomButtonsPanel.Location = new System.Drawing.Point(0, 338);
            this.bottomButtonsPanel.Name = "bottomButtonsPanel";
            this.bottomButtonsPanel.Size = new System.Drawing.Size(490, 30);
            this.bottomButtonsPanel.TabIndex = 2;
            // 
            // detailLink
            // 
            this.detailLink.AutoSize = true;
            this.detailLink.Location = new System.Drawing.Point(7, 9);
            this.detailLink.Name = "detailLink";
            this.detailLink.Size = new System.Drawing.Size(163, 13);
            this.detailLink.TabIndex = 2;
            this.detailLink.TabStop = true;
            this.detailLink.Text = "Show %link% as search query";
            this.detailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UseGmailTips_LinkClicked);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Image = null;
            this.buttonCancel.Location = new System.Drawing.Point(323, 4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 22);
            this.buttonCancel.SkinPath = "highenergy.button.click";
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Image = null;
            this.buttonOk.Location = new System.Drawing.Point(406, 4);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(80, 22);
            this.buttonOk.SkinPath = "highenergy.button.click";
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "Send";
            this.buttonOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // detailsGroupBox
            // 
            this.detailsGroupBox.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.detailsGroupBox.Controls.Add(this.recommenderEmailTextBox);
            this.detailsGroupBox.Controls.Add(this.recommenderFromLabel);
            this.detailsGroupBox.Controls.Add(this.recommenderNameTextBox);
            this.detailsGroupBox.Controls.Add(this.recommenderNameLabel);
            this.detailsGroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.detailsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.detailsGroupBox.Name = "detailsGroupBox";
            this.detailsGroupBox.Size = new System.Drawing.Size(252, 74);
            this.detailsGroupBox.TabIndex = 0;
            this.detailsGroupBox.Text = "Your Details";
            // 
            // recommenderEmailTextBox
            // 
            this.recommenderEmailTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.recommenderEmailTextBox.Location = new System.Drawing.Point(50, 43);
            this.recommenderEmailTextBox.Name = "recommenderEmailTextBox";
            this.recommenderEmailTextBox.Size = new System.Drawing.Size(192, 20);
            this.recommenderEmailTextBox.TabIndex = 1;
            // 
            // recommenderFromLabel
            // 
            this.recommenderFromLabel.AutoSize = true;
            this.recommenderFromLabel.Location = new System.Drawing.Point(10, 46);
            this.recommenderFromLabel.Name = "recommenderFromLabel";
            this.recommenderFromLabel.Size = new System.Drawing.Size(35, 13);
            this.recommenderFromLabel.TabIndex = 2;
            this.recommenderFromLabel.Text = "Email:";
            // 
            // recommenderNameTextBox
            // 
            this.recommenderNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.recommenderNameTextBox.Location = new System.Drawing.Point(50, 20);
            this.recommenderNameTextBox.Name = "recommenderNameTextBox";
            this.recommenderNameTextBox.Size = new System.Drawing.Size(192, 20);
            this.recommenderNameTextBox.TabIndex = 0;
            // 
            // recommenderNameLabel
            // 
            this.recommenderNameLabel.AutoSize = true;
            this.recommenderNameLabel.Location = new System.Drawing.Point(10, 24);
            this.recommenderNameLabel.Name = "recommenderNameLabel";
            this.recommenderNameLabel.Size = new System.Drawing.Size(38, 13);
            this.recommenderNameLabel.TabIndex = 0;
            this.recommenderNameLabel.Text = "Name:";
            // 
            // detailsPanel
            // 
            this.detailsPanel.Controls.Add(this.messageGroupBox);
            this.detailsPanel.Controls.Add(this.detailsGroupBox);
            this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.detailsPanel.Location = new System.Drawing.Point(0, 264);
            this.detailsPanel.Name = "detailsPanel";
            this.detailsPanel.Size = new System.Drawing.Size(490, 74);
            this.detailsPanel.TabIndex = 4;
            this.detailsPanel.Visible = false;
            this.detailsPanel.VisibleChanged += new System.EventHandler(this.detailsPanelVisibleChanged);
            // 
            // detailsControlHider
            // 
            this.detailsControlHider.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.detailsControlHider.Control = this.detailsPanel;
            this.detailsControlHider.HideDirection = Dranefen.GUI.Controls.ControlHider.HideDirectionTypes.Up;
            this.detailsControlHider.Image = ((System.Drawing.Image)(resources.GetObject("detailsControlHider.Image")));
            this.detailsControlHider.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.detailsControlHider.Location = new System.Drawing.Point(215, 15);
            this.detailsControlHider.Name = "detailsControlHider";
            this.detailsControlHider.Size = new System.Drawing.Size(60, 9);
            this.detailsControlHider.SkinPath = "highenergy.button.click.flat";
            this.detailsControlHider.TabIndex = 5;
            this.detailsControlHider.Text = "";
            this.detailsControlHider.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.detailsControlHider.TextTrimming = System.Drawing.StringTrimming.None;
            // 
            // hiderButtonPanel
            // 
            this.hiderButtonPanel.Controls.Add(this.detailsControlHider);
            this.hiderButtonPanel.Controls.Add(this.toggleLabel);
            this.hiderButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hiderButtonPanel.Location = new System.Drawing.Point(0, 236);
            this.hiderButtonPanel.Name = "hiderButtonPanel";
            this.hiderButtonPanel.Size = new System.Drawing.Size(490, 28);
            this.hiderButtonPanel.TabIndex = 6;
            // 
            // toggleLabel
            // 
            this.toggleLabel.Location = new System.Drawing.Point(188, 0);
            this.toggleLabel.Name = "toggleLabel";
            this.toggleLabel.Size = new System.Drawing.Size(115, 13);
            this.toggleLabel.TabIndex = 0;
            this.toggleLabel.Text = "Show %link% Details";
            this.toggleLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // recipentsEditor
            // 
            this.recipentsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recipentsEditor.Location = new System.Drawing.Point(0, 0);
            this.recipentsEditor.Name = "recipentsEditor";
            this.recipentsEditor.ShowRecipientType = false;
            this.recipentsEditor.Size = new System.Drawing.Size(490, 236);
            this.recipentsEditor.TabIndex = 0;
            // 
            // RecommendationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(500, 400);
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "RecommendationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Recommend %link%";
            this.ContainerPanel.ResumeLayout(false);
            this.messageGroupBox.ResumeLayout(false);
            this.messageGroupBox.PerformLayout();
            this.bottomButtonsPanel.ResumeLayout(false);
            this.bottomButtonsPanel.PerformLayout();
            this.detailsGroupBox.ResumeLayout(false);
            this.detailsGroupBox.PerformLayout();
            this.detailsPanel.ResumeLayout(false);
            this.hiderButtonPanel.ResumeLayout(false);
            this.hiderButtonPanel.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

	}

	/// <summary>
	/// Provides data for the RecommendationFailed event.
	/// </summary>
	public class RecommendationSendFailed : EventArgs
	{
		/// <summary>
		/// The code is stored alongside the message, but the handler in RecommendationForm reads
		/// only Error.
		/// </summary>
		private int code;
		private string error;

		/// <summary>
		/// Initializes a new instance of the <see cref="RecommendationSendFailed"/> class.
		/// </summary>
		public RecommendationSendFailed(int code, string error)
		{
			// Both values are set once here and exposed through read-only properties, so the args
			// do not change after the event is raised.
			SetCode(code);
			SetError(error);
		}

		/// <summary>
		/// Gets the code for this error.
		/// </summary>
		public int Code
		{
			get{ return code; }
		}

		/// <summary>
		/// Sets the error code.
		/// </summary>
		/// <param name="code">Error code.</param>
		private void SetCode(int code)
		{
			this.code = code;
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string Error
		{
			get{ return error; }
		}

		/// <summary>
		/// Sets the error message.
		/// </summary>
		/// <param name="error">Error message.</param>
		private void SetError(string error)
		{
			this.error = error;
		}
	}

}
