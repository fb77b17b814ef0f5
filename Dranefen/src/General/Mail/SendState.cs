namespace Dranefen.General.Mail
	{
	#region NameSpaces

	using System.Net.Mail;

	#endregion

	/// <summary>
	/// What one asynchronous send of <see cref="SmtpMailComposer"/> carries to its completion.
	/// </summary>
	internal sealed class SendState
		{
		internal SendState(SmtpAccount account, MailMessage message, bool wait)
			{
			this.Account = account;
			this.Message = message;
			this.Wait = wait;
			}

		internal SmtpAccount Account { get; private set; }

		internal MailMessage Message { get; private set; }

		internal bool Wait { get; private set; }
		}
	}
