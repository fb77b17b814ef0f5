using System;

using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// A fetched response stored on disk. ReadXml and WriteXml define the file layout.
    /// </summary>
    [Serializable]
    public sealed class CacheItem : IXmlSerializable
    {
        private string m_EntityKey;
        private string m_CallID;

        private string m_CacheFile;
        private CacheItemType m_SourceType;
        private string m_Url;
        private string m_UrlHash;

        /// <summary>
        /// The creation time is set when the object is built and is also used to name the cache
        /// file. For a loaded item, ReadXml replaces it with the stored value.
        /// </summary>
        private DateTime m_CreationDate = DateTime.Now;
        private TimeSpan m_TimeToLive = TimeSpan.Zero;
        private byte[] m_Data;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor in order to deserialize.
        /// </summary>
        public CacheItem()
        {
        }

        /// <summary>
        /// Constructor to create a new cache item.
        /// </summary>
        /// <param name="cachingFolder"></param>
        /// <param name="url"></param>
        /// <param name="timeToLive"></param>
        /// <param name="data"></param>
        /// <param name="type"></param>
        public CacheItem( string cachingFolder, string url, TimeSpan timeToLive, byte[] data, CacheItemType type )
        {
            // The hash must be computed before the filename is built, because the name ends with
            // it.
            m_UrlHash = Utils.GetUrlHash( url );
            // The name is the cache prefix, the URL hash and the cache suffix, the form in which
            // CacheManager finds the item files and reads the hash back from their names.
            m_CacheFile = Utils.CacheFilePrefix + "." + m_UrlHash + Utils.CacheFileSuffix;
            m_Url = url;

            m_TimeToLive = timeToLive;
            m_Data = data;

            m_SourceType = type;
        }

        /// <summary>
        /// Gets the SourceType
        /// </summary>
        public CacheItemType SourceType
        {
            get { return m_SourceType; }
        }

        /// <summary>
        /// Gets the URL for which this line was created.
        /// </summary>
        public string Url
        {
            get { return m_Url; }
        }

        /// <summary>
        /// Gets the date that the data was retrieved.
        /// </summary>
        public DateTime CreationDate
        {
            get { return m_CreationDate; }
        }

        /// <summary>
        /// Returns the expiration date.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                // TimeSpan.MaxValue means the item never expires. Handling it separately avoids
                // the overflow that DateTime.Add would throw.
                return m_TimeToLive == TimeSpan.MaxValue ? DateTime.MaxValue : m_CreationDate.Add( m_TimeToLive );
            }
        }

        /// <summary>
        /// Gets / sets the TimeSpan the data should remain in cache.
        /// </summary>
        public TimeSpan TimeToLive
        {
            get { return m_TimeToLive; }
            set { m_TimeToLive = value; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public byte[] Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Gets the length of the data.
        /// </summary>
        public long DataLength
        {
            get { return m_Data.Length; }
        }

        /// <summary>
        /// Gets the Filename of the file used to cache this information.
        /// </summary>
        public string CacheFilename
        {
            get { return m_CacheFile; }
        }

        /// <summary>
        /// Gets the Entity-Key for which this information is cached.
        /// </summary>
        public string EntityKey
        {
            get { return m_EntityKey; }
        }

        /// <summary>
        /// Gets the Call ID with which the requested information was returned.
        /// </summary>
        public string CallID
        {
            get { return m_CallID; }
        }

        /// <summary>
        /// Gets the URL-Hash of the URL.
        /// </summary>
        public string UrlHash
        {
            get { return m_UrlHash; }
        }

        /// <summary>
        /// The entity key and call ID are set separately from the constructor and are written to
        /// the file along with the rest.
        /// </summary>
        public void SetIdentity( string entityKey, string callID )
        {
            m_EntityKey = entityKey;
            m_CallID = callID;
        }

        /// <summary>
        /// Serializes this instance to the given folder.
        /// </summary>
        /// <param name="targetFolder"></param>
        /// <returns></returns>
        public bool Serialize( string targetFolder )
        {
            try
            {
                string path = System.IO.Path.Combine( targetFolder, m_CacheFile );

                // Any existing file with this name is removed first, so the write never mixes old
                // and new content.
                if ( File.Exists( path ) )
                    File.Delete( path );
                FileStream stream = new FileStream( path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite );
                XmlSerializer formatter = new XmlSerializer( typeof( CacheItem ) );
                formatter.Serialize( stream, this );
                stream.Close();
                return true;
            }
            catch
            {
                // Every exception, whether from I/O or serialization, is reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Deserializes a CacheItem object from the given path and returns it.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static CacheItem Deserialize( string path )
        {
            try
            {
                CacheItem result = null;
                FileStream stream = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
                XmlSerializer formatter = new XmlSerializer( typeof( CacheItem ) );
                object o = formatter.Deserialize( stream );
                // Any other object type read from the file gives a null result.
                if ( o is CacheItem )
                    result = (CacheItem)o;
                stream.Close();
                return result;
            }
            catch
            {
                // A missing, unreadable or malformed file gives null instead of an exception.
                return null;
            }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Elements are read by name in a fixed order, so this order must match WriteXml exactly. A
        /// reordered or missing element throws.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            reader.ReadStartElement();
            m_EntityKey = reader.ReadElementString( "EntityKey" );
            m_CallID = reader.ReadElementString( "CallID" );

            m_CacheFile = reader.ReadElementString( "CacheFilename" );
            m_SourceType = (CacheItemType)Enum.Parse( typeof( CacheItemType ), reader.ReadElementString( "SourceType" ) );
            m_Url = reader.ReadElementString( "Url" );
            m_UrlHash = reader.ReadElementString( "UrlHash" );
            // The value comes from ToBinary, which preserves the DateTime Kind as well as the
            // ticks.
            m_CreationDate = DateTime.FromBinary( long.Parse(  reader.ReadElementString( "CreationDate" ) ) );
            // The string written by TimeSpan.ToString is parsed back here, including MaxValue.
            m_TimeToLive = TimeSpan.Parse( reader.ReadElementString( "TimeToLive" ) );
            m_Data = Base64Encoding.FromBase64<byte[]>( reader.ReadElementString( "Data" ) );
        }

        /// <summary>
        /// Only the child elements are written here, because XmlSerializer writes the enclosing
        /// root element itself.
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            writer.WriteElementString( "EntityKey", m_EntityKey );
            writer.WriteElementString( "CallID", m_CallID );
            writer.WriteElementString( "CacheFilename", m_CacheFile );
            writer.WriteElementString( "SourceType", m_SourceType.ToString() );
            writer.WriteElementString( "Url", m_Url );
            writer.WriteElementString( "UrlHash", m_UrlHash );
            writer.WriteElementString( "CreationDate", m_CreationDate.ToBinary().ToString() );
            writer.WriteElementString( "TimeToLive", m_TimeToLive.ToString() );
            writer.WriteElementString( "Data", Base64Encoding.ToBase64( m_Data ) );
        }
        #endregion
    }
}
