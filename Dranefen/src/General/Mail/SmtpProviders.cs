using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.General.Mail
{
    /// <summary>
    /// An object that represents a service provider using SMTP transfer.
    /// </summary>
    [Serializable]
    public class SmtpProvider
    {
        /// <summary>
        /// The label name of the service provider.
        /// </summary>
        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// The name of the country where this service provider is based.
        /// </summary>
        [XmlElement("country")]
        public string Country;

        /// <summary>
        /// A link to the website of the service provider.
        /// </summary>
        [XmlElement("homepage")]
        public string Homepage;

        /// <summary>
        /// A textual description of the service provider.
        /// </summary>
        [XmlElement("description")]
        public string Description;

        /// <summary>
        /// A textual appendix about the service provider.
        /// </summary>
        [XmlElement("remarks")]
        public string Remarks;

        /// <summary>
        /// An SmtpServer object defining the provider's SMTP transfer configuration.
        /// </summary>
        [XmlElement("configuration")]
        public SmtpServer Configuration;

        /// <summary>
        /// Creates an empty instance, filled by XmlSerializer.
        /// </summary>
        public SmtpProvider()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SmtpProvider class.
        /// </summary>
        /// <param name="name">The label name of the service provider.</param>
        /// <param name="country">The name of the country where this service provider is based.</param>
        /// <param name="configuration">An SmtpServer object defining the provider's SMTP transfer configuration.</param>
        public SmtpProvider(string name, string country, SmtpServer configuration)
        {
            this.Name = name;
            this.Country = country;
            this.Configuration = configuration;
        }
    }

    /// <summary>
    /// Represents the known service providers defined in the KnownServiceProviders.xml file.
    /// </summary>
    [Serializable, XmlRoot("knownproviders")]
    public class SmtpProviders
    {
        /// <summary>
        /// Exposed only through a getter; XmlSerializer fills this existing collection through Add
        /// when loading.
        /// </summary>
        private SmtpProvidersCollection m_Providers = new SmtpProvidersCollection();

        /// <summary>
        /// Initializes a new instance of the SmtpProviders class.
        /// </summary>
        public SmtpProviders()
        {

        }

        /// <summary>
        /// Gets a collection of service providers.
        /// </summary>
        [XmlArray("providers"), XmlArrayItem("provider")]
        public SmtpProvidersCollection Providers
        {
            get
            {
                return this.m_Providers;
            }
        }

        /// <summary>
        /// Saves the current object to the specified file using XML serialization.
        /// </summary>
        public void Save(String outputFile)
        {
            MemoryStream memory = null;
            XmlSerializer serializer = null;

            serializer = new XmlSerializer(typeof(SmtpProviders));
            memory = new MemoryStream();
            // The whole document is serialized to memory before the file is opened, so a
            // serialization error does not truncate an existing file.
            serializer.Serialize(memory, this);

            // Write serialized XML to file
            using (FileStream fileStream = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                memory.WriteTo(fileStream);
            }
        }

        /// <summary>
        /// Loads an SmtpProviders object from the specified file using XML serialization.
        /// </summary>
        /// <param name="inputFile">The file containing the serialized SmtpProviders object.</param>
        /// <returns>An SmtpProviders object resulting from a successful XML deserialization.</returns>
        public static SmtpProviders Load(String inputFile)
        {
            XmlSerializer serializer = null;
            Stream stream = null;
            SmtpProviders smtpProviders = null;

            try
            {
                serializer = new XmlSerializer(typeof(SmtpProviders));
                FileInfo info = new FileInfo(inputFile);

                // A missing file is not an error; Load then returns null, and callers must handle
                // that.
                if (info.Exists)
                {
                    stream = info.OpenRead();
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs are ignored and no resolver is set, so the document cannot pull in
                    // external entities or files while it is read.
                    readerSettings.DtdProcessing = DtdProcessing.Ignore;
                    readerSettings.XmlResolver = null;
                    smtpProviders = serializer.Deserialize(XmlReader.Create(stream, readerSettings)) as SmtpProviders;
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

            // Also null when the root element deserializes to something other than SmtpProviders.
            return smtpProviders;
        }
    }

    /// <summary>
    /// Represents a strongly typed collection of SmtpProviders objects.
    /// </summary>
    [Serializable]
    public class SmtpProvidersCollection : ICollection<SmtpProvider>
    {
        private List<SmtpProvider> m_Providers = new List<SmtpProvider>();
        /// <summary>
        /// A second index over the same providers, keyed by Name, so that ContainsName and the
        /// string indexer are lookups rather than scans. Add, Remove and Clear keep both in step.
        /// </summary>
        private Dictionary<String, SmtpProvider> m_NameProviderDictionary = new Dictionary<String, SmtpProvider>();

        /// <summary>
        /// Initializes a new instance of the SmtpProvidersCollection class.
        /// </summary>
        public SmtpProvidersCollection()
        {
        }

        #region ICollection members

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            this.m_Providers.Clear();
            this.m_NameProviderDictionary.Clear();
        }

        /// <summary>
        /// Indicates if the collection contains the specified SmtpProvider.
        /// </summary>
        /// <param name="item">The SmtpProvider to search for in the collection.</param>
        /// <returns>True if the collection contains the specified SmtpProvider; false otherwise.</returns>
        public bool Contains(SmtpProvider item)
        {
            return this.m_Providers.Contains(item);
        }

        /// <summary>
        /// Indicates if the collection contains an SmtpProvider with the specified name.
        /// </summary>
        /// <param name="providerName">The name of the SmtpProvider to search for in the collection.</param>
        /// <returns>True if the collection contains an SmtpProvider with the specified name; false otherwise.</returns>
        public bool ContainsName(String providerName)
        {
            // Matching is by exact, case-sensitive name, using the dictionary's default comparer.
            return this.m_NameProviderDictionary.ContainsKey(providerName);
        }

        /// <summary>
        /// Copies all items from the collection into the given array starting at the specified index.
        /// </summary>
        public void CopyTo(SmtpProvider[] array, int arrayIndex)
        {
            this.m_Providers.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of items contained in the collection.
        /// </summary>
        public Int32 Count
        {
            get { return this.m_Providers.Count; }
        }

        /// <summary>
        /// Gets if the collection is read-only, which is always false in this case.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds the specified SmtpProvider to the collection.
        /// </summary>
        public void Add(SmtpProvider account)
        {
            this.m_Providers.Add(account);
            // Dictionary.Add throws on a duplicate or null Name. Because the list has already been
            // appended to by then, a duplicate leaves the provider in the list but not in the name
            // index.
            this.m_NameProviderDictionary.Add(account.Name, account);
        }

        /// <summary>
        /// Removes the specified SmtpProvider from the collection.
        /// </summary>
        public bool Remove(SmtpProvider item)
        {
            // The name entry is removed before the list entry, and the result of that removal is
            // not returned. Only removal from the list decides the return value.
            bool removed = this.m_NameProviderDictionary.Remove(item.Name);
            return this.m_Providers.Remove(item);
        }
        #endregion

        #region IEnumerable<SmtpProvider> Members

        public IEnumerator<SmtpProvider> GetEnumerator()
        {
            return this.m_Providers.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.m_Providers.GetEnumerator();
        }

        #endregion IEnumerable Members


        /// <summary>
        /// Gets an SmtpProvider using it's zero-based index within the collection. 
        /// </summary>
        public SmtpProvider this[int index]
        {
            get { return this.m_Providers[index]; }
        }

        /// <summary>
        /// Gets an SmtpProvider using its 'Name' field. 
        /// </summary>
        public SmtpProvider this[String name]
        {
            // Throws KeyNotFoundException for an unknown name; use ContainsName first.
            get { return this.m_NameProviderDictionary[name]; }
        }
    }
}
