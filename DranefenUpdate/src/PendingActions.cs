using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace Dranefen.Update
{
    /// <summary>
    /// Represents an object that lists all file and other pending actions that should be taken 
    /// after the application was closed.
    /// </summary>
    public sealed class PendingActions : IXmlSerializable
    {
        private bool m_ExecuteWhenDone;
        private List<PendingFileAction> m_FileActions = new 
            List<PendingFileAction>();
        private List<ExternalCommand> m_PendingCommands = new 
            List<ExternalCommand>();
        private string m_CommandToExecuteWhenDone;
        private string[] m_Files;
        private int[] m_ProcesIDs;

        /// <summary>
        /// Creates a new instance of the <see cref="PendingActions"/> class.
        /// </summary>
        public PendingActions()
        {

        }

        /// <summary>
        /// Creates a new instance of the <see cref="PendingActions"/> class.
        /// </summary>
        /// <param name="mainModuleProcessIDs">Process IDs of currently running application. The listed
        /// actions will not be taken until those process will have been terminated.</param>
        /// <param name="applicationPath">Path to the application.</param>
        /// <param name="commandToExecuteWhenDone">A command that should be executed after update process completes.</param>
        /// <param name="executeWhenDone">True, if command should be executed.</param>
        public PendingActions(int[] mainModuleProcessIDs,
            string applicationPath,
            string commandToExecuteWhenDone,
            bool executeWhenDone)
        {
            m_CommandToExecuteWhenDone = commandToExecuteWhenDone;
            m_ProcesIDs = mainModuleProcessIDs;
            m_ExecuteWhenDone = executeWhenDone;
            // Searches only the top level of applicationPath, for names ending in a dot plus the
            // pending-action extension. A missing folder makes the constructor throw.
            m_Files = Directory.GetFiles(applicationPath, "*." +
                FileHelper.PendingActionFileExtension);
        }

        /// <summary>
        /// Adds an action to the list of pending actions.
        /// </summary>
        /// <param name="action">An action to add.</param>
        public void AddPendingFileAction(PendingFileAction action)
        {
            m_FileActions.Add(action);
        }

        /// <summary>
        /// Adds command to the list of pending commands.
        /// </summary>
        /// <param name="command">Command to be added.</param>
        public void AddPendingCommand(ExternalCommand command)
        {
            m_PendingCommands.Add(command);
        }

        /// <summary>
        /// Gets the total number of pending file actions.
        /// </summary>
        public int Count
        {
            get
            {
                // Counts file actions only; pending commands and listed files are not included.
                return m_FileActions.Count;
            }
        }

        /// <summary>
        /// Gets command that is to be executed after update process completes.
        /// </summary>
        public string CommandToExecuteWhenDone
        {
            get { return m_CommandToExecuteWhenDone; }
        }

        /// <summary>
        /// Gets process IDs of currently running main application. The actions
        /// shouldn't be taken until those processes are terminated.
        /// </summary>
        public int[] MainModuleProcesIDs
        {
            get { return m_ProcesIDs; }
        }

        /// <summary>
        /// Indicates whether to execute a command after update process is complete.
        /// </summary>
        public bool ExecuteWhenDone
        {
            get
            {
                return m_ExecuteWhenDone;
            }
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
            XmlSerializer actionSerializer = new XmlSerializer(
                typeof(PendingFileAction));
            XmlSerializer commandSerializer = new XmlSerializer(
                typeof(ExternalCommand));
            List<string> files = new List<string>();
            List<int> processIDs = new List<int>();
            // Must be read before ReadStartElement, which moves the reader past the start tag.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                // An empty element has no end tag to read. In that case m_Files and m_ProcesIDs
                // keep whatever they held before.
                return;
            }
            // Skips whitespace and comments so the loop sees either the next element or the
            // closing tag.
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                // Children are matched by name, so their order does not matter and unknown ones
                // are skipped. The Count attribute on Files is not read.
                switch (reader.LocalName)
                {
                    case "Files":
                        ReadList(reader, files, delegate { return reader.ReadElementContentAsString(); });
                        break;
                    case "ExecuteWhenDone":
                        m_ExecuteWhenDone = reader.ReadElementContentAsBoolean();
                        break;
                    case "CommandToExecute":
                        m_CommandToExecuteWhenDone = reader.ReadElementContentAsString();
                        break;
                    case "ProcessIDsToWait":
                        ReadList(reader, processIDs, delegate { return reader.ReadElementContentAsInt(); });
                        break;
                    case "PendingFileAction":
                        m_FileActions.Add((PendingFileAction)actionSerializer.Deserialize(reader));
                        break;
                    case "ExternalCommand":
                        m_PendingCommands.Add((ExternalCommand)commandSerializer.Deserialize(reader));
                        break;
                    default:
                        reader.Skip();
                        break;
                }
                reader.MoveToContent();
            }
            // Absent lists come back as empty arrays, not null.
            m_Files = files.ToArray();
            m_ProcesIDs = processIDs.ToArray();
            // Consumes the closing tag of the wrapper that the serializer wrote around WriteXml's
            // output.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Reads the children of the current element with readItem, without checking their names.
        /// </summary>
        private static void ReadList<T>(XmlReader reader, List<T> list, System.Func<T> readItem)
        {
            // A list written with no items, such as <Files Count="0" />, has no end tag, so
            // ReadEndElement would throw; Read just steps past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                list.Add(readItem());
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> stream to which the object is serialized. </param>
        public void WriteXml(XmlWriter writer)
        {
            // The wrapper element is written by the caller; this writes only the children. Each
            // action and command goes out under an element named after its type, which is what
            // ReadXml's PendingFileAction and ExternalCommand cases match. Renaming either class
            // therefore breaks reading.
            XmlSerializer actionSerializer = new XmlSerializer(
                typeof(PendingFileAction));
            XmlSerializer commandSerializer = new XmlSerializer(
                typeof(ExternalCommand));
            writer.WriteStartElement("Files");
            writer.WriteAttributeString("Count", m_Files == null ? "0" : m_Files.Length.ToString());
            if (m_Files != null)
            {
                foreach (string fileName in m_Files)
                {
                    writer.WriteElementString("File", fileName);
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ExecuteWhenDone");
            writer.WriteValue(m_ExecuteWhenDone);
            writer.WriteEndElement();
            writer.WriteStartElement("CommandToExecute");
            writer.WriteValue(m_CommandToExecuteWhenDone);
            writer.WriteEndElement();
            // Omitted when empty; ReadXml then yields an empty array.
            if (m_ProcesIDs != null && m_ProcesIDs.Length > 0)
            {
                writer.WriteStartElement("ProcessIDsToWait");
                foreach (int pid in m_ProcesIDs)
                {
                    writer.WriteStartElement("ProcessID");
                    writer.WriteValue(pid);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            foreach (PendingFileAction action in m_FileActions)
            {
                actionSerializer.Serialize(writer, action);
            }
            foreach (ExternalCommand command in m_PendingCommands)
            {
                commandSerializer.Serialize(writer, command);
            }
        }
        #endregion
    }
}
