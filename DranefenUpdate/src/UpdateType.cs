using System.Xml.Serialization;

namespace Dranefen.Update
{
	/// <summary>
	/// The two update operations possible.
	/// </summary>
	public enum UpdateType
	{
		/// <summary>
		/// Direction of the update relative to the installed version.
		/// </summary>
		Upgrade,
		Downgrade,
	}
}
