/*
 * SmtpCredentials holds a user name, domain and password for SMTP login. The password lives in a
 * SecureString converted by the Cryptography helpers. The Password property converts between that
 * SecureString and a plain string, so XmlSerializer reads and writes the password as an ordinary
 * element.
 */
using System;
using System.Xml.Serialization;
using System.Security;

namespace Dranefen.General.Mail
{
    [Serializable]
    public class SmtpCredentials
    {
        /// <summary>
        /// Backing store for Password. Both the property setter and the three-argument constructor
        /// fill it.
        /// </summary>
        private SecureString m_SecuredPassword;

        [XmlElement("username")]
        public String UserName;

        [XmlElement("domain")]
        public String Domain;

        [XmlElement("password")]
        public String Password
        {
            get { return Cryptography.SecureStringToString(m_SecuredPassword); }
            set { m_SecuredPassword = Cryptography.StringToSecureString(value); }
        }

        /// <summary>
        /// Creates an empty instance, filled by XmlSerializer.
        /// </summary>
        public SmtpCredentials()
        {
        }

        public SmtpCredentials(String username, String password, String domain)
        {
            UserName = username;
            m_SecuredPassword = Cryptography.StringToSecureString(password);
            Domain = domain;
        }

        public override string ToString()
        {
            // With a domain, the user is shown as UserName\Domain, for example "bob\corp".
            // Otherwise only UserName is shown. The password is always masked.
            String fUsername = String.IsNullOrEmpty(Domain) ? UserName : String.Format("{0}\\{1}", UserName, Domain);

            return String.Format("[User={0}, Password=****]", fUsername);
        }


    }
}
