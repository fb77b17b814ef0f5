using System;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.General.Mail
{
	/// <summary>
	/// An object that provides the ability to (de)serialize SMTP settings, such as account configurations, using 
	/// XML serialization.
	/// </summary>
    /// <remarks>
    /// Serializing and deserializing SMTP settings using this class will produce a file containing all 
    /// of the account configurations as XML.  You may optionally choose to use encryption 
    /// for XML serialization, meaning the gathered account information will be encrypted into the
    /// XML file.
    /// </remarks>
	[Serializable, XmlRoot("settings")]
	public class SmtpSettings
	{
		private SmtpAccountsCollection m_Accounts = new SmtpAccountsCollection();
        /// <summary>
        /// The same fixed key is used for every save and load, so an encrypted file can only be
        /// read with the flag that matches how it was written.
        /// </summary>
        private static readonly SecureString s_Key = Cryptography.StringToSecureString("!dranefen!dranefen!");

        /// <summary>
        /// Initializes a new instance of the SmtpSettings class.
        /// </summary>
        public SmtpSettings()
        {

        }

		/// <summary>
		/// Gets a collection of accounts.
		/// </summary>
        [XmlArray("accounts"), XmlArrayItem("account")]
        public SmtpAccountsCollection Accounts
		{
			get
			{
                return this.m_Accounts;
			}
		}

		/// <summary>
		/// Saves the current object to the specified file using XML serialization.
		/// </summary>
		public void Save(String outputFile, bool encrypted)
		{
            // Serialize our class
            MemoryStream memory = null;
			XmlSerializer serializer = null;
			serializer = new XmlSerializer(typeof(SmtpSettings));
			memory = new MemoryStream();
			serializer.Serialize(memory, this);

            // Checking if requested to save encrypted
            if (encrypted)
            {
                // Encrypt output
                memory.Position = 0;
                Cryptography.EncryptStream(memory, outputFile, SmtpSettings.s_Key);
            }
            else
            {
                // Write serialized XML to file
                using (FileStream fileStream = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    memory.WriteTo(fileStream);
                }
            }
		}
		
		/// <summary>
		/// Loads an SmtpSettings object from the specified file using XML serialization.
		/// </summary>
		/// <param name="inputFile">The file containing the serialized SmtpSettings object.</param>
		/// <returns>An SmtpSettings object resulting from a successful XML deserialization.</returns>
		public static SmtpSettings Load(String inputFile, bool encrypted)
		{
			XmlSerializer serializer = null;
			Stream stream = null;
			SmtpSettings smtpSettings = null;

			try
			{
				serializer = new XmlSerializer(typeof(SmtpSettings));
				FileInfo info = new FileInfo(inputFile);

				// A missing file returns null rather than throwing.
				if (info.Exists)
				{
                    // The caller must pass the same encrypted flag that was used to save; the file
                    // itself carries no marker saying whether it is encrypted.
                    if (encrypted)
                    {
                        stream = Cryptography.DecryptFile(inputFile, SmtpSettings.s_Key);
                    }
                    else
                    {
                        stream = info.OpenRead();
                    }

                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.DtdProcessing = DtdProcessing.Ignore;
                    readerSettings.XmlResolver = null;
                    // External DTDs and entities are not processed, whether the source is the
                    // decrypted stream or the plain file.
                    smtpSettings = serializer.Deserialize(XmlReader.Create(stream, readerSettings)) as SmtpSettings;
                }
			}
			finally
			{
				serializer = null;
				if (stream != null)
				{
					stream.Close();
				}
			}

			return smtpSettings;
		}
	}
}
