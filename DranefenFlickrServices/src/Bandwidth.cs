/*
 * Maps the attributes of a bandwidth element onto plain properties through XmlSerializer, each
 * attribute name lowercase and unqualified. Limits and usage are each held three ways: an
 * unsuffixed value, a byte count and a kilobyte count, so a caller can pick the unit it needs.
 * Nothing here keeps the three consistent with one another.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class Bandwidth
    {
        private long m_Max;

        /// <summary>
        /// Byte counts are Int64 fields, as larger accounts report limits of 2 GB and more.
        /// </summary>
        private long m_MaxBytes;
        /// <summary>
        /// The kilobyte fields are Int32, so an attribute value above Int32.MaxValue makes
        /// deserialization fail, unlike the Int64 byte fields.
        /// </summary>
        private int m_MaxKB;
        private long m_Used;
        private long m_UsedBytes;
        private int m_UsedKB;
        /// <summary>
        /// RemainingBytes is read as given, not computed from MaxBytes and UsedBytes.
        /// </summary>
        private long m_RemainingBytes;

        private int m_RemainingKB;
        /// <summary>
        /// Unlimited is read as an integer, not a bool, so a numeric attribute parses directly but
        /// a value like true would fail.
        /// </summary>
        private int m_Unlimited;

        [XmlAttribute("max", Form = XmlSchemaForm.Unqualified)]
        public long Max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }

        [XmlAttribute("maxbytes", Form = XmlSchemaForm.Unqualified)]
        public long MaxBytes
        {
            get { return m_MaxBytes; }
            set { m_MaxBytes = value; }
        }

        [XmlAttribute("maxkb", Form = XmlSchemaForm.Unqualified)]
        public int MaxKB
        {
            get { return m_MaxKB; }
            set { m_MaxKB = value; }
        }

        [XmlAttribute("used", Form = XmlSchemaForm.Unqualified)]
        public long Used
        {
            get { return m_Used; }
            set { m_Used = value; }
        }

        [XmlAttribute("usedbytes", Form = XmlSchemaForm.Unqualified)]
        public long UsedBytes
        {
            get { return m_UsedBytes; }
            set { m_UsedBytes = value; }
        }

        [XmlAttribute("usedkb", Form = XmlSchemaForm.Unqualified)]
        public int UsedKB
        {
            get { return m_UsedKB; }
            set { m_UsedKB = value; }
        }

        [XmlAttribute("remainingbytes", Form = XmlSchemaForm.Unqualified)]
        public long RemainingBytes
        {
            get { return m_RemainingBytes; }
            set { m_RemainingBytes = value; }
        }

        [XmlAttribute("remainingkb", Form = XmlSchemaForm.Unqualified)]
        public int RemainingKB
        {
            get { return m_RemainingKB; }
            set { m_RemainingKB = value; }
        }

        [XmlAttribute("unlimited", Form = XmlSchemaForm.Unqualified)]
        public int Unlimited
        {
            get { return m_Unlimited; }
            set { m_Unlimited = value; }
        }
    }
}
