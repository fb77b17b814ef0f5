using System;
using System.Xml.Serialization;

namespace Dranefen.Update
{
	/// <summary>
	/// The release stage for this version; version X is part of stage X of
	/// the whole product.
	/// </summary>
	[Serializable()]
	public enum ReleaseStage
	{
		/// <summary>
		/// This is an undefined version stage.
		/// </summary>
		[XmlEnum("Undefined")]
		Undefined = 0,
		/// <summary>
		/// This software is an alpha version.
		/// </summary>
		[XmlEnum("Alpha")]
		Alpha = 1,
		/// <summary>
		/// This software is a beta version.
		/// </summary>
		[XmlEnum("Beta")]
		Beta = 2,
		/// <summary>
		/// This software is a non-beta, final product.
		/// </summary>
		[XmlEnum("Final")]
		Final = 3,
	}
}
