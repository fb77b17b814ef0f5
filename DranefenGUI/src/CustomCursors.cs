using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// The cursors of the image and folder views, taken from the standard Windows Forms cursors.
	/// </summary>
	public static class CustomCursors
	{
		/// <summary>
		/// The names FromName knows.
		/// </summary>
		public static readonly string[] CursorsList = new string[] { "Default", "Hand", "Select", "MoveSelection", "AddSelection", "RemoveSelection" };

		public static Cursor Default
		{
			get { return Cursors.Default; }
		}

		public static Cursor Hand
		{
			get { return Cursors.Hand; }
		}

		public static Cursor Select
		{
			get { return Cursors.Cross; }
		}

		public static Cursor MoveSelection
		{
			get { return Cursors.SizeAll; }
		}

		public static Cursor AddSelection
		{
			get { return Cursors.UpArrow; }
		}

		public static Cursor RemoveSelection
		{
			get { return Cursors.No; }
		}

		/// <summary>
		/// Returns the cursor of a name in CursorsList; any other name gives the default cursor.
		/// </summary>
		public static Cursor FromName(string name)
		{
			switch (name)
			{
				case "Hand": return Hand;
				case "Select": return Select;
				case "MoveSelection": return MoveSelection;
				case "AddSelection": return AddSelection;
				case "RemoveSelection": return RemoveSelection;
				default: return Default;
			}
		}
	}
}
