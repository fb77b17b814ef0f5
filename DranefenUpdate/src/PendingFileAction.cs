using System;
using System.Xml.Serialization;
using System.Xml;

namespace Dranefen.Update
{
    /// <summary>
    /// Represents a file action that can be perfromed after update is
    /// complete.
    /// </summary>
    [Serializable]
    public sealed class PendingFileAction : IXmlSerializable
    {
        private string m_Action;
        private string m_TemporaryName;
        private string m_RealName;
        private string m_TargetPath;

        /// <summary>
        /// Creates a new instance of <see cref="PendingFileAction"/>
        /// class.
        /// </summary>
        public PendingFileAction()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="PendingFileAction"/>
        /// class.
        /// </summary>
        /// <param name="action">Action to take.</param>
        /// <param name="temporaryName">Temporary file name.</param>
        /// <param name="realName">Real file name.</param>
        /// <param name="targetPath">Target path to apply the changes.</param>
        public PendingFileAction(string action, string temporaryName,
            string realName, string targetPath)
        {
            m_Action = action;
            m_TemporaryName = temporaryName;
            m_RealName = realName;
            m_TargetPath = targetPath;
        }

        /// <summary>
        /// Gets the name of the file to be updated.
        /// </summary>
        public string RealName
        {
            get { return m_RealName; }
        }

        /// <summary>
        /// Gets the temporary file name.
        /// </summary>
        public string TemporaryName
        {
            get { return m_TemporaryName; }
        }

        /// <summary>
        /// Gets the target path.
        /// </summary>
        public string TargetPath
        {
            get { return m_TargetPath; }
        }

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
            // Children must come in the order WriteXml writes them: Action, TempFile, RealFile,
            // TargetPath. Each read checks the name, with no namespace, and throws XmlException on
            // a mismatch.
            reader.ReadStartElement();
            m_Action = reader.ReadElementContentAsString("Action", string.Empty);
            m_TemporaryName = reader.ReadElementContentAsString("TempFile", string.Empty);
            m_RealName = reader.ReadElementContentAsString("RealFile", string.Empty);
            m_TargetPath = reader.ReadElementContentAsString("TargetPath", string.Empty);
            // Closes the wrapper element the serializer writes around this object.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> stream to which the object is serialized. </param>
        public void WriteXml(XmlWriter writer)
        {
            // Writes only the children; the serializer writes the enclosing element. Element names
            // and order must stay in step with ReadXml.
            writer.WriteStartElement("Action");
            writer.WriteValue(this.m_Action);
            writer.WriteEndElement();
            writer.WriteStartElement("TempFile");
            writer.WriteValue(m_TemporaryName);
            writer.WriteEndElement();
            writer.WriteStartElement("RealFile");
            writer.WriteValue(m_RealName);
            writer.WriteEndElement();
            writer.WriteStartElement("TargetPath");
            writer.WriteValue(m_TargetPath);
            writer.WriteEndElement();
        }
        #endregion
    }
}
