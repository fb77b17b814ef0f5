using System.Drawing;

namespace Dranefen.GUI
{
	/// <summary>
	/// Stand-in for the obfuscator's hidden-resource accessor: the hidden images are not part of
	/// the project, so each gives a blank placeholder image.
	/// </summary>
	internal static class p
	{
		internal static Image bt()
		{
			return new Bitmap(16, 16);
		}
	}
}
