/*
 * Holds the created and remaining values of a sets element, filled either by XmlSerializer or by
 * UploadStatus.ParseFromXml.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
	[Serializable()]
	public sealed class Sets
	{
        private int m_Created;
        /// <summary>
        /// Remaining is text, not a number, and is an empty string until set.
        /// </summary>
        private string m_Remaining = "";

		/// <summary>
		/// Creates an empty Sets Object.
		/// </summary>
		public Sets()
		{}

		[XmlAttribute("created", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Created
		{
			get 
            {
                return m_Created;
			}

			set
            {
                m_Created = value;
			}
		}

		[XmlAttribute("remaining", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Remaining
		{
			get 
            {
                return m_Remaining;
			}

			set
            {
                m_Remaining = value;
			}
		}
	}
}
