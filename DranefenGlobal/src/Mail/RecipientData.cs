/*
 * Holds one recipient address and its To, CC or Bcc type, as read by SendFilesToSmtp.
 */
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
    public class RecipientData
    {
        public RecipientType RecipientType;
        public string Address;

        public RecipientData(RecipientType recipientType, string address)
        {
            this.RecipientType = recipientType;
            this.Address = address;
        }
    }
}
