namespace Dranefen.General.Mail
{
	using System;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;



	/// <summary>
	/// Provides text box-like form controls the ability to use auto-complete of typed email addresses loaded from a 
	/// local file.
	/// </summary>
	public class TypedAddresses : AutoCompleteStringCollection
	{
		/// <summary>
		/// Loads the auto-complete suggestion strings from the specified file using XML deserialization.
		/// </summary>
		public static TypedAddresses Load(String filename)
		{
			XmlSerializer serializer = null;
			FileStream fileStream = null;

			try
			{
				serializer = new XmlSerializer(typeof(TypedAddresses));
				// FileMode.Open throws if the file is missing, unlike the settings loaders, which
				// return null for a missing file.
				fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				readerSettings.DtdProcessing = DtdProcessing.Ignore;
				readerSettings.XmlResolver = null;
				return serializer.Deserialize(XmlReader.Create(fileStream, readerSettings)) as TypedAddresses;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
				serializer = null;
			}
		}

		/// <summary>
		/// Saves the auto-complete suggestion strings to the specified file using XML serialization.
		/// </summary>
		public void Save(String filename)
		{
			XmlSerializer serializer = null;
			FileStream fileStream = null;

			try
			{
				serializer = new XmlSerializer(typeof(TypedAddresses));
				// FileMode.Create truncates the file before serializing, so a failure partway
				// through leaves a partial file.
				fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
				serializer.Serialize(fileStream, this);
			}
			finally
			{
				serializer = null;
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}
	}
}
