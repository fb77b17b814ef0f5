using System.Xml.Serialization;

namespace Dranefen.Update
{
	/// <summary>
	/// The supported change type identifiers.  This is equivalent to the
	/// changes.xsd.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// The type is unspecified, use the default.
		/// </summary>
		[XmlEnum("Undefined")]
		Undefined = 0,
		
		/// <summary>
		/// This change is a fix.
		/// </summary>
		[XmlEnum("Fix")]
		Fix = 1,
		
		/// <summary>
		/// This change is an update.
		/// </summary>
		[XmlEnum("Update")]
		Update = 2,
		
		/// <summary>
		/// This change is something totally new.
		/// </summary>
		[XmlEnum("New")]
		New = 3,
	}
}
