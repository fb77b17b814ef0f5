namespace Dranefen.GUI
{
	/// <summary>
	/// Names of the skins in the skin set that controls share.
	/// </summary>
	public static class Locations
	{
		/// <summary>
		/// The default skin of a button.
		/// </summary>
		public const string ButtonSkinPath = "Skin_Data_Button";
	}
}
