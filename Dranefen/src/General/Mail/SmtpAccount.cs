/*
 * SmtpAccount groups a named sender address, reply-to address, server and credentials, with XML
 * names that XmlSerializer uses to read and write accounts. SmtpAccountsCollection stores each
 * account twice: in a list that keeps insertion order for enumeration and integer indexing, and in
 * a dictionary keyed by AccountName for name lookups. Add, Remove and Clear each update both
 * stores together so the two views match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;

namespace Dranefen.General.Mail
{
    /// <summary>
    /// This class holds a complete SMTP account including sender email, server smtp and user credentials.
    /// </summary>
    [Serializable]
    public class SmtpAccount
    {
        [XmlAttribute("name")]
        public String AccountName;

        [XmlElement("email")]
        public SmtpEmail Email;

        [XmlElement("replyto")]
        public SmtpEmail ReplyTo;

        [XmlElement("server")]
        public SmtpServer Server;

        [XmlElement("credentials")]
        public SmtpCredentials Credentials;

        /// <summary>
        /// Creates an empty instance, filled by XmlSerializer.
        /// </summary>
        public SmtpAccount()
        {
        }

        /// <summary>
        /// ReplyTo is not set here and stays null.
        /// </summary>
        public SmtpAccount(String name, SmtpEmail email, SmtpServer server, SmtpCredentials credentials)
        {
            AccountName = name;
            Email = email;
            Server = server;
            Credentials = credentials;
        }

        /// <summary>
        /// Returns the account name, or null if none was set.
        /// </summary>
        public override string ToString()
        {
            return AccountName;
        }

    }

    /// <summary>
    /// This class holds a collection of SmtpAccount.
    /// Also provides indexing by name.
    /// </summary>
    [Serializable]
    public class SmtpAccountsCollection : ICollection<SmtpAccount>
    {
        /// <summary>
        /// Holds accounts in insertion order. This list backs Count, CopyTo, enumeration and
        /// this[int].
        /// </summary>
        private List<SmtpAccount> m_Accounts = new List<SmtpAccount>();
        /// <summary>
        /// Maps AccountName to account for ContainsName and this[string]. It must be kept in step
        /// with m_Accounts.
        /// </summary>
        private Dictionary<String, SmtpAccount> m_NameAccountDictionary = new Dictionary<string, SmtpAccount>();

        #region ICollection

        public void Clear()
        {
            m_Accounts.Clear();
            m_NameAccountDictionary.Clear();
        }

        public bool Contains(SmtpAccount item)
        {
            // The list compares items with Equals. SmtpAccount does not override it, so this
            // matches only the same instance.
            return m_Accounts.Contains(item);
        }

        public bool ContainsName(String accountName)
        {
            // A null name makes the dictionary throw ArgumentNullException.
            return m_NameAccountDictionary.ContainsKey(accountName);
        }

        public void CopyTo(SmtpAccount[] array, int arrayIndex)
        {
            m_Accounts.CopyTo(array, arrayIndex);
        
        }

        public int Count
        {
            get { return m_Accounts.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion
        #region ICollection<SmtpAccount> Members

        public void Add(SmtpAccount account)
        {
            m_Accounts.Add(account);
            // AccountName must be non-null and not already present, because Dictionary.Add throws
            // on a null or duplicate key.
            m_NameAccountDictionary.Add(account.AccountName, account);
        }

        public bool Remove(SmtpAccount item)
        {
            // The dictionary entry is removed by name. The return value reflects only whether the
            // instance was found in the list.
            m_NameAccountDictionary.Remove(item.AccountName);
            return m_Accounts.Remove(item);
        }

        #endregion
        #region IEnumerable<SmtpAccount> Members

        public IEnumerator<SmtpAccount> GetEnumerator()
        {
            return m_Accounts.GetEnumerator();
        }

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Accounts.GetEnumerator();
        }

        #endregion
        #region Indexing

        /// <summary>
        /// Index order is the order in which accounts were added.
        /// </summary>
        public SmtpAccount this[int index]
        {
            get { return m_Accounts[index]; }
        }

        public SmtpAccount this[String name]
        {
            // An unknown name throws KeyNotFoundException. Call ContainsName first to test for it.
            get { return m_NameAccountDictionary[name]; }
        }

        #endregion
    }
}
