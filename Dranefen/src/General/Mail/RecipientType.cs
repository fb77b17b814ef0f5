namespace Dranefen.General.Mail
	{
    #region NameSpaces


	#endregion

	/// <summary>
	/// A representation of an email message recipient's type.
	/// </summary>
	public enum RecipientType { NotDefined, To, CC, BCC, Cc = CC, Bcc = BCC }
	}
