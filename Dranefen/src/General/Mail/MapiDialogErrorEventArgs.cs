/*
 * Wraps a numeric error code from the mail dialog as event data, together with a readable message
 * for it. The constructor stores the code and looks up its text once, and both read-only
 * properties just return those stored values, so the message cannot drift from the code
 * afterwards.
 */
using System;

namespace Dranefen.General.Mail
{
  /// <summary>
  /// Provides information about an error that occurs when
  /// the mail dialog is displayed.
  /// </summary>
  public class MapiDialogErrorEventArgs : EventArgs
  {
    /// <summary>
    /// Set only in the constructor and changed by no other member, so an instance does not change
    /// once it is created.
    /// </summary>
    private int m_ErrorCode;
    private string m_Message;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="errorCode"></param>
    public MapiDialogErrorEventArgs(int errorCode)
    {
      m_ErrorCode = errorCode;
      // The lookup runs here, once per instance, and Message returns this cached string rather
      // than recomputing it.
      m_Message = GetErrorMessage(errorCode);
    }

    /// <summary>
    /// Returns the numeric error code.
    /// </summary>
    public int ErrorCode
    {
      get { return m_ErrorCode; }
    }

    /// <summary>
    /// Returns human readable error message.
    /// </summary>
    public string Message
    {
      get { return m_Message; }
    }

    private string GetErrorMessage(int code)
    {
      // This starting value is never returned, because every branch, the default one included,
      // assigns s.
      string s = string.Empty;

      // Codes 1 to 26 except 7, plus 998 and 999, have fixed texts, and every other value reaches
      // the default branch.
      switch (code)
      {
        case 1:
          s = "Out of memory.";
          break;
        case 2:
          s = "Simple MAPI is already initialized.";
          break;
        case 3:
          s = "Invalid user name or password.";
          break;
        case 4:
          s = "MAPI login failed.";
          break;
        case 5:
          s = "MAPI failed. General MAPI failure.";
          break;
        case 6:
          s = "Invalid message recipient or file.";
          break;
        case 8:
          s = "Too many files were specified.";
          break;
        case 9:
          s = "Too many recipients were specified.";
          break;
        case 10:
          s = "Attachment was not found.";
          break;
        case 11:
          s = "Attachment open failure.";
          break;
        case 12:
          s = "Attachment write failure.";
          break;
        case 13:
          s = "Unknown recipient. The recipient was not found in the mail address book.";
          break;
        case 14:
          s = "Bad recipient type (must be To, CC, BCC)";
          break;
        case 15:
          s = "A failure occurred during the execution of MAPISendMail function.";
          break;
        case 16:
          s = "Attachment write failure. The attachment was a temporary file and could not be deleted.";
          break;
        case 17:
          s = "Insufficient disk space.";
          break;
        case 18:
          s = "Couldn't find a mail client on the system.";
          break;
        case 19:
          s = "A Message Identifier was specified that is invalid.";
          break;
        case 20:
          s = "Bad argument. One or more arguments to MAPISendMail were invalid.";
          break;
        case 21:
          s = "Mail client is busy. This error may occur if there are already 16 client sessions logged on, or if another dialog was already open.";
          break;
        case 22:
          s = "MAPI failed because the user clicked cancel when asked.";
          break;
        case 23:
          s = "An ambiguous recipient was specified.";
          break;
        case 24:
          s = "Text too large.";
          break;
        case 25:
          s = "MAPI failed because too many unread messages were in the mail box.";
          break;
        case 26:
          s = "Mail client session is already active, or another dialog was open.";
          break;
        case 999:
          s = "DLL Version Not Supported.";
          break;
        case 998:
          s = "You must specify at least 1 subject recipient.";
          break;
        // Covers 0, 7, negative numbers and any other unlisted code: code 7, for example, produces
        // "Undocumented error 7 occured.", so the message is never empty.
        default:
          s = String.Format("Undocumented error {0} occured.", code);
          break;
      }

      return s;
    }
  }
}
