namespace Dranefen.GUI
{
	/// <summary>
	/// The parts the menu skin names are made of.
	/// </summary>
	public static class UI
	{
		/// <summary>
		/// The folders of the menu skins.
		/// </summary>
		public sealed class DirectoryNames
		{
			public readonly string Design = "Design\\";
			public readonly string Directories = "Menu\\";
			public readonly string Menu = "Menu";
			public readonly string MenuItem = "MenuItem";
			public readonly string FirstLevelMenuItem = "FirstLevelMenuItem";
			public readonly string Panel = "Panel";
		}

		/// <summary>
		/// The file extensions of skins.
		/// </summary>
		public sealed class ExtensionNames
		{
			public readonly string Skin = ".xml";
		}

		public static readonly DirectoryNames Directories = new DirectoryNames();

		public static readonly ExtensionNames Extensions = new ExtensionNames();
	}
}
