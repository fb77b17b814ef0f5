using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Threading;

namespace Dranefen.General.Mail
{
	/// <summary>
	/// An object that provides simple functions for composing and sending email messages using SMTP.
	/// </summary>
	/// <remarks>
	/// This class is just a wrapper for securely sending simple-yet-vastly-flexible email messages through an SMTP 
	/// account using encrypted connections. It provides functions for setting up a simple message that can then be sent 
	/// to one or more recipients.
	/// </remarks>
    public class SmtpMailComposer
	{
        /// <summary>
        /// Occurs when the Send operation has started.
        /// </summary>
        public event EventHandler<SmtpMailEventArgs> SendStarted;
        /// <summary>
        /// The handler field is checked for null because an event with no subscribers is null and
        /// calling it would throw.
        /// </summary>
        private void OnSendStarted(object sender, SmtpMailEventArgs e)
        {
            if (this.SendStarted != null)
            {
                this.SendStarted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the Send operation has completed successfully.
        /// </summary>
        public event EventHandler<SmtpMailEventArgs> SendCompleted;
        private void OnSendCompleted(object sender, SmtpMailEventArgs e)
        {
            if (this.SendCompleted != null)
            {
                this.SendCompleted(sender, e);
            }
        }

        /// <summary>
        /// Occurs when the Send operation has been cancelled by calling the Cancel method.
        /// </summary>
        public event EventHandler<SmtpMailEventArgs> SendCancelled;
        private void OnSendCancelled(object sender, SmtpMailEventArgs e)
        {
            if (this.SendCancelled != null)
            {
                this.SendCancelled(sender, e);
            }
        }

		/// <summary>
		/// Occurs when the Send operation has failed with an exception.
		/// </summary>
        public event EventHandler<SmtpMailFailedEventArgs> SendFailed;
        private void OnSendFailed(object sender, SmtpMailFailedEventArgs e)
        {
            if (this.SendFailed != null)
            {
				this.SendFailed(sender, e);
            }
        }
		
        /// <summary>
        /// Guards m_ActiveSend, which allows at most one send in flight per composer.
        /// </summary>
        private object m_Sync = new object();
		private bool m_ActiveSend = false;
		private SmtpClient m_SmtpClient;
		private SmtpAccount m_Account;
		private ManualResetEvent m_WaitForMessageSentEvent = new ManualResetEvent(false);

		/// <summary>
		/// Initializes a new instance of the SmtpMailComposer class.
		/// </summary>
		/// <param name="account">An SmtpAccount object that contains the SMTP account configuration to use for sending 
		/// the message.</param>
		public SmtpMailComposer(SmtpAccount account)
		{
            this.m_Account = account;
			this.m_SmtpClient = CreateSmtpClient(account);
		}

		/// <summary>
		/// Composes a message for sending by SMTP from the specified account.
		/// </summary>
		private SmtpClient CreateSmtpClient(SmtpAccount account)
        {
			// The client is stored on the field as well as returned, and the completion handler is
			// hooked once here. Every message sent through this composer reuses this one client
			// and its credentials.
			this.m_SmtpClient = new SmtpClient(account.Server.Host, account.Server.Port);
			this.m_SmtpClient.EnableSsl = account.Server.UseSSL;
			this.m_SmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
			this.m_SmtpClient.Credentials = new NetworkCredential(account.Credentials.UserName, account.Credentials.Password, account.Credentials.Domain);
            this.m_SmtpClient.SendCompleted += this.SmtpClientMessageSendCompleted;
            return this.m_SmtpClient;
        }

        /// <summary>
        /// Handles SendCompleted event from the SmtpClient.
        /// </summary>
        private void SmtpClientMessageSendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // UserState is the SendState passed to SendAsync in Send, so it carries the account
            // and the message this completion belongs to.
            SendState state = e.UserState as SendState;

			// The flag is cleared before any handler runs, so a SendFailed, SendCancelled or
			// SendCompleted handler can start the next Send without hitting the "already in
			// progress" exception.
			lock (this.m_Sync)
			{
				this.m_ActiveSend = false;
			}
			
			// Error is tested before Cancelled, so a send that both failed and was cancelled is
			// reported only through SendFailed; each send raises exactly one of the three events.
			if (e.Error != null)
			{
                this.OnSendFailed(this, new SmtpMailFailedEventArgs(state.Account, state.Message, e.Error));
			}
			else if (e.Cancelled)
			{
                this.OnSendCancelled(this, new SmtpMailEventArgs(state.Account, state.Message));
			}
			else
			{
                this.OnSendCompleted(this, new SmtpMailEventArgs(state.Account, state.Message));
			}
			
			// Signalled on every outcome, so a caller blocked in Send(message, true) is released
			// after a failure or a cancellation as well as after a success.
			this.m_WaitForMessageSentEvent.Set();
		}

        /// <summary>
        /// Sends the specified message to an SMTP server for delivery.
        /// </summary>
        public void Send(MailMessage message)
        {
			// Call Send() without waiting for completion
			this.Send(message, false);
        }

        /// <summary>
		/// Sends the specified message to an SMTP server for delivery.
		/// </summary>
		/// <param name="message">A MailMessage that contains the message to send.</param>
		/// <param name="wait">
		/// true if all other code execution in the current thread should be halted until the message is sent 
		/// successfully; false to continue with code execution immediately.
		/// </param>
		public void Send(MailMessage message, bool wait)
		{
			// The check and the set happen under one lock, so two threads calling Send at once
			// cannot both start a send; the second one throws.
			lock (this.m_Sync)
			{
				if (this.m_ActiveSend)
				{
					throw new Exception("Send operation already in progress.");
				}
				
				// Set flag that an async send has been initiated.
				this.m_ActiveSend = true;
			}

            // Notify that send has started
            this.OnSendStarted(this, new SmtpMailEventArgs(this.m_Account, message));

            // Define the message headers as specified by the account configuration
            message.From = this.m_Account.Email.ToMailAddress();
            // From, and ReplyTo where the account has one, on the caller's message are
            // overwritten with the account's addresses, so values set beforehand are lost.
            if (this.m_Account.ReplyTo != null)
                message.ReplyTo = this.m_Account.ReplyTo.ToMailAddress();

            // Call SendAsync() 
			this.m_WaitForMessageSentEvent.Reset();
			this.m_SmtpClient.SendAsync(message, new SendState(this.m_Account, message, wait));
			
			// If wait flag is set
			if (wait)
			{
				// Halt all other code execution in the current thread until the SendCompleted event fires
				this.m_WaitForMessageSentEvent.WaitOne();
				// The event is manual-reset and stays signalled once set, so it is reset here
				// and again before each send, so a waiting Send never returns at once.
				m_WaitForMessageSentEvent.Reset();
			}
		}

		/// <summary>
		/// Cancels an asynchronous operation to send an email message.
		/// </summary>
		public void Cancel()
		{
			// Read without the lock; if no send is active this does nothing.
			if (this.m_ActiveSend)
			{
				this.m_SmtpClient.SendAsyncCancel();
			}
		}

		/// <summary>
		/// Gets a value that indicates if an asynchronous email message send operation is in progress.
		/// </summary>
		public bool IsSendingMessage
		{
			get
			{
				bool sending = false;
				
				lock (this.m_Sync)
				{
					sending = this.m_ActiveSend;
				}

				return sending;
			}
		}
	}



    /// <summary>
    /// Provides data for events relating to email messages sent through an SmtpMailComposer object.
    /// </summary>
    public class SmtpMailEventArgs : EventArgs
    {
        private SmtpAccount m_Account;
        private MailMessage m_Message;

        /// <summary>
        /// Initializes a new instance of the SmtpMailEventArgs class.
        /// </summary>
        /// <param name="account">The SMTP account used to send the email message.</param>
        /// <param name="message">The email message that was sent.</param>
        public SmtpMailEventArgs(SmtpAccount account, MailMessage message)
        {
            this.m_Account = account;
            this.m_Message = message;
        }

        /// <summary>
        /// Gets the SMTP account used to send the email message.
        /// </summary>
        public SmtpAccount Account
        {
            get
            {
                return this.m_Account;
            }
        }

        /// <summary>
        /// Gets the email message that was sent.
        /// </summary>
        public MailMessage Message
        {
            get
            {
                return this.m_Message;
            }
        }
    }

    /// <summary>
    /// Provides data for the SendFailed event through an SmtpMailComposer object.
    /// </summary>
    public class SmtpMailFailedEventArgs : SmtpMailEventArgs
    {
        private Exception m_Error;

        /// <summary>
        /// Initializes a new instance of the SmtpMailFailedEventArgs class.
        /// </summary>
        /// <param name="account">The SMTP account used to send the email message.</param>
        /// <param name="message">The email message that was sent.</param>
        /// <param name="error">An Exception that represents the error that occurred.</param>
        public SmtpMailFailedEventArgs(SmtpAccount account, MailMessage message, Exception error) : base(account, message)
        {
            this.m_Error = error;
        }

        /// <summary>
        /// Gets the exception associated with an error that occured when sending an email message.
        /// </summary>
        public Exception Error
        {
            get
            {
                return this.m_Error;
            }
        }
    }
}
