namespace Dranefen.General.Mail
	{
    #region NameSpaces


	#endregion

	/// <summary>
	/// An enumeration holding all the methods for sending emails supported by this class.
	/// </summary>
	public enum EmailSendMethod { NotDefined, MAPI, SMTP, Mapi = MAPI, EmailClient = MAPI, Smtp = SMTP, UseCustomSmtpServer = SMTP }
	}
