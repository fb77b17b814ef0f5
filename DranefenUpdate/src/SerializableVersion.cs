using System;
using System.Xml.Serialization;
using System.Xml;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides a serializable wrapper for <see cref="System.Version"/> class.
    /// </summary>
    public sealed class SerializableVersion : IEquatable<SerializableVersion>,
        IComparable, IXmlSerializable
    {
        private System.Version m_Version;
        
        /// <summary>
        /// Creates a new instance of the <see cref="SerializableVersion"/> class.
        /// </summary>
        public SerializableVersion()
        {
            // The parameterless System.Version is 0.0 with Build and Revision at -1. This instance
            // therefore differs from Empty, which is 0.0.0.0.
            m_Version = new System.Version();
        }
        /// <summary>
        /// Creates a new instance of the <see cref="SerializableVersion"/> class.
        /// </summary>
        /// <param name="version">Version as a string. Acceptable versions:
        /// 1.1.1, 2.0, 2.1.3.4, etc.</param>
        public SerializableVersion(string version)
        {
            // Needs two to four numeric parts. System.Version throws on anything else, such as
            // null, a single number or a negative part.
            m_Version = new System.Version(version);
        }
        /// <summary>
        /// Creates a new instance of the <see cref="SerializableVersion"/> class.
        /// </summary>
        /// <param name="major">Major version.</param>
        /// <param name="minor">Minor version</param>
        /// <param name="build">Build version</param>
        /// <param name="revision">Revision</param>
        public SerializableVersion(int major, int minor, int build, int revision)
        {
            m_Version = new System.Version(major, minor, build, revision);
        }
        /// <summary>
        /// Gets an empty instance of the <see cref="SerializableVersion"/> class.
        /// Its default version is 0.0.0.0.
        /// </summary>
        public static readonly SerializableVersion Empty =
            new SerializableVersion(0, 0, 0, 0);

        #region IXmlSerializable Members
        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the XmlSchemaProviderAttribute to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"></see> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"></see> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"></see> method.
        /// </returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"></see> stream from which the object is deserialized. </param>
        public void ReadXml(XmlReader reader)
        {
            // Reads the enclosing element's start tag, its text and its end tag. Malformed text
            // throws the same way as the string constructor.
            reader.ReadStartElement();
            m_Version = new Version(reader.ReadString());
            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> stream to which the object is serialized. </param>
        public void WriteXml(XmlWriter writer)
        {
            // Only the text is written; the serializer supplies the element. WriteRaw skips
            // escaping, which the digits and dots from Version.ToString never need.
            writer.WriteRaw(this.m_Version.ToString());
        }
        #endregion

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        public int Minor
        {
            get { return this.m_Version.Minor; }
        }

        /// <summary>
        /// Gets the major version.
        /// </summary>
        public int Major
        {
            get { return this.m_Version.Major; }
        }

        /// <summary>
        /// Gets the revision.
        /// </summary>
        public int Revision
        {
            get { return this.m_Version.Revision; }
        }

        /// <summary>
        /// Gets the build.
        /// </summary>
        public int Build
        {
            get { return this.m_Version.Build; }
        }
        #region IComparable Members
        
        /// <summary>
        /// Compares the version to another <see cref="SerializableVersion"/> instance.
        /// </summary>
        /// <param name="obj">An object to compare with.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the value parameter.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The <paramref name="obj"/> is not of type <see cref="SerializableVersion"/>.
        /// </exception>
        public int CompareTo(object obj)
        {
            // Null and any other type, System.Version included, throw ArgumentException.
            if(obj is SerializableVersion)
            {
                SerializableVersion v = obj as SerializableVersion;

                return new Version(this.Major, this.Minor, this.Build, this.Revision).CompareTo(
                    new Version(v.Major, v.Minor, v.Build, v.Revision));
            }
            else
            {
                throw new ArgumentException("Object is not a SerializableVersion or Version.");
            }
        }

        #endregion

        /// <summary>
        /// Returns a <c>String</c> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>
        /// A <c>String</c> that represents the current <see cref="Object"/>.
        /// </returns>
        public override string ToString()
        {
            return m_Version.ToString();
        }

        #region IEquatable<SerializableVersion> Members

        /// <summary>
        /// Determines whether the specified <see cref="SerializableVersion"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="SerializableVersion"/> to compare with the current <see cref="SerializableVersion"/>.</param>
        public bool Equals(SerializableVersion other)
        {
            // Equal means CompareTo returns zero; a null argument throws through CompareTo.
            return this.CompareTo(other) == 0;
        }

        #endregion
    }
}
