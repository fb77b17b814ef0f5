using System;
using System.Net.Mail;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
    /// <summary>
    /// This is the dialog that is used to send an email.
    /// </summary>
    public class EmailSendDialog : SkinnedForm
    {
        private IContainer components = null;
        private Dranefen.GUI.Button btnCancel;
        private Label lblStatus;
        private LoadingControl attributeCollectorLoadingCtrl;

        /// <summary>
        /// The account that emails are sent off from.
        /// </summary>
        private SmtpAccount account;

        /// <summary>
        /// The message to send to the recipients.
        /// </summary>
        private MailMessage message;

        /// <summary>
        /// The mail sender class used to send emails off to the server.
        /// </summary>
        private SmtpMailComposer sender;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailSendDialog"/> class.
        /// </summary>
        /// <param name="account">The account.</param>
        /// <param name="message">The message.</param>
        public EmailSendDialog(SmtpAccount account, MailMessage message)
        {
            this.account = account;
            this.message = message;

            // Handlers are attached before InitializeComponent, but sending starts only in OnLoad,
            // so they never run before the controls exist.
            sender = new SmtpMailComposer(this.account);
            sender.SendStarted += new EventHandler<SmtpMailEventArgs>(Sender_SendStarted);
            sender.SendCompleted += new EventHandler<SmtpMailEventArgs>(Sender_SendCompleted);
            EventHandler<SmtpMailEventArgs> sendCancelled = null;
            // The handler is declared as null first so the lambda can refer to itself when it
            // re-invokes on the UI thread.
            sendCancelled = (e, i) => 
            {
                // Send events may arrive on another thread, so the call is marshalled to the UI
                // thread before any control is touched.
                if (InvokeRequired)
                {
                    Invoke(sendCancelled, e, i);
                    return;
                }

                attributeCollectorLoadingCtrl.Stop();
                Cursor = Cursors.Default;
                // Disabling Cancel first stops a second cancel request while the form closes.
                btnCancel.Enabled = false;
                lblStatus.Text = "Message Cancelled";
                CancelAndClose();
            };
            sender.SendCancelled += sendCancelled;
            sender.SendFailed += new EventHandler<SmtpMailFailedEventArgs>(Sender_SendFailed);

            InitializeComponent();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the
        /// <see cref="T:System.Windows.Forms.Form"/> and its
        /// child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <b>true</b> to release both managed
        /// and unmanaged resources; <b>false</b> to release only unmanaged
        /// resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the form - This is the design controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblStatus = new Label();
            this.btnCancel = new Dranefen.GUI.Button();
            this.attributeCollectorLoadingCtrl = new LoadingControl();
            this.ContainerPanel.SuspendLayout();
            ((ISupportInitialize)(this.attributeCollectorLoadingCtrl)).BeginInit();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.attributeCollectorLoadingCtrl);
            this.ContainerPanel.Controls.Add(this.btnCancel);
            this.ContainerPanel.Controls.Add(this.lblStatus);
            this.ContainerPanel.Size = new System.Drawing.Size(390, 68);
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right);
            this.lblStatus.Location = new System.Drawing.Point(28, 2);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(356, 37);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Sending Message....";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.btnCancel.Enabled = false;
            this.btnCancel.Image = null;
            this.btnCancel.Location = new System.Drawing.Point(305, 41);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.SkinPath = "GUI/button.skin";
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnCancel.Click += (e, i) =>
            {
                DialogResultType result = MsgBox.Show("Are you sure you want to cancel sending this message?", 
                    "Cancel Send?", MessageBoxButtons.YesNo, MessageBoxIcon.Question ,this);

                if (result == DialogResultType.Yes) sender.Cancel();
            };
            // 
            // attributeCollectorLoadingCtrl
            // 
            this.attributeCollectorLoadingCtrl.Location = new System.Drawing.Point(8, 12);
            this.attributeCollectorLoadingCtrl.Name = "attributeCollectorLoadingCtrl";
            this.attributeCollectorLoadingCtrl.Size = new System.Drawing.Size(16, 16);
            this.attributeCollectorLoadingCtrl.StartOnLoad = false;
            this.attributeCollectorLoadingCtrl.TabIndex = 2;
            this.attributeCollectorLoadingCtrl.Text = "XLoadingControl1";
            // 
            // EmailSendDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(400, 100);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "EmailSendDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Send Email";
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            ((ISupportInitialize)(this.attributeCollectorLoadingCtrl)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Starts the sending of the email message.
        /// </summary>
        private void Send()
        {
            sender.Send(message, false);
        }

        /// <summary>
        /// Closes the form with the status of cancel.
        /// </summary>
        private void CancelAndClose()
        {
            // Cancel marks both a user cancel and a failed send that was not retried.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// See <see cref="Form.OnLoad"/>.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sending starts after the base load so the form and its controls are fully set up
            // when the first send event arrives.
            Send();
        }

        /// <summary>
        /// Raises the <see cref="E:Closing"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="T:CancelEventArgs"/> that contains the event data.
        /// </param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // This runs on every close, including the success, cancel and failure paths, so Cancel
            // is also called when no send is in progress.
            if (sender != null) sender.Cancel();
        }

        /// <summary>
        /// Handles the SendFailed event of the Sender control.
        /// </summary>
        /// <param name="sender_">The source of the event.</param>
        /// <param name="e">The <see cref="SmtpMailFailedEventArgs"/> instance containing the event data.</param>
        private void Sender_SendFailed(object sender_, SmtpMailFailedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<SmtpMailFailedEventArgs>(Sender_SendFailed), sender_, e);
                return;
            }

            attributeCollectorLoadingCtrl.Stop();
            Cursor = Cursors.Default;
            // Cancel stays disabled while the error box is up, because there is no send in
            // progress to cancel.
            btnCancel.Enabled = false;
            lblStatus.Text = "Sending Email Failed";

            string messageText = string.Format(
                "The system encountered an error sending your email to the server, " +
                "are you sure you want to try again? \r\n\r\n{0}",
                e.Error.Message);

            DialogResultType result = MsgBox.Show(messageText,
                "Error Sending Email", MessageBoxButtons.RetryCancel, 
                MessageBoxIcon.Hand, this);

            // Retry sends again from inside this handler and keeps the dialog open; SendStarted
            // re-enables the Cancel button.
            if (result == DialogResultType.Retry) Send();
            else CancelAndClose();
        }

        /// <summary>
        /// Handles the SendCompleted event of the Sender control.
        /// </summary>
        /// <param name="sender_">The source of the event.</param>
        /// <param name="e">The <see cref="SmtpMailEventArgs"/> instance containing the event data.</param>
        private void Sender_SendCompleted(object sender_, SmtpMailEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<SmtpMailEventArgs>(Sender_SendCompleted), sender_, e);
                return;
            }

            attributeCollectorLoadingCtrl.Stop();
            Cursor = Cursors.Default;
            lblStatus.Text = "Sending Email Completed";
            btnCancel.Enabled = false;
            // OK is set before Close so the caller of the dialog sees success rather than the
            // default result.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handles the SendStarted event of the Sender control.
        /// </summary>
        /// <param name="sender_">The source of the event.</param>
        /// <param name="e">The <see cref="SmtpMailEventArgs"/> instance containing the event data.</param>
        private void Sender_SendStarted(object sender_, SmtpMailEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<SmtpMailEventArgs>(Sender_SendStarted), sender_, e);
                return;
            }

            attributeCollectorLoadingCtrl.Start();
            Cursor = Cursors.AppStarting;
            lblStatus.Text = "Sending Message....";
            // Cancel becomes usable only once a send is under way; the designer creates the button
            // disabled.
            btnCancel.Enabled = true;
        }        
    }

}
