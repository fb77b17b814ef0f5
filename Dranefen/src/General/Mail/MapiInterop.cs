namespace Dranefen.General.Mail
	{
	#region NameSpaces

	using System;
	using System.Runtime.InteropServices;

	#endregion

	/// <summary>
	/// The Simple MAPI structures, laid out as mapi32.dll reads them.
	/// </summary>
	internal static class MapiInterop
		{
		/// <summary>
		/// A recipient (MapiRecipDesc).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		internal struct MapiRecipient
			{
			public int Reserved;

			public int RecipientType;

			public string Name;

			public string Address;

			public int EIDSize;

			public IntPtr EntryID;
			}
		}
	}
