using System;

namespace Dranefen.Global
{
	/// <summary>
	/// This class represents a ImageFormat and its possible extensions. 
	/// It can be used for ComboBoxes and the like as the Object class.
	/// </summary>
	public sealed class ImageFormatObject
	{
		/// <summary>
		/// The Title of the Format; e.g. "Windows Bitmap"
		/// </summary>
		public string Title;

		/// <summary>
		/// The Title of the Format followed by its extensions.
		/// </summary>
		public string TitleWithExts;

		/// <summary>
		/// The extensions of the Format.
		/// </summary>
		public string[] Extensions;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageFormatObject"/> class.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="titleWithExts">The text shown after the title.</param>
		/// <param name="extensions">The extensions.</param>
		public ImageFormatObject(string title, string titleWithExts, string[] extensions)
		{
			// Example: title "A" and titleWithExts "B" give "A (B)"; the second argument only ever
			// appears inside the brackets and is not stored on its own.
			this.Title = title;
			this.TitleWithExts = string.Format("{0} ({1})", new object[] { title, titleWithExts });
			this.Extensions = extensions;
		}

		/// <summary>
		/// Gets a String representation of this class. It returns the <see cref="TitleWithExts"/> Property of this class.
		/// </summary>
		/// <returns>A String representing this class.</returns>
		public override string ToString()
		{
			// This is the display text when the object is used as an item in a ComboBox or a
			// similar list control.
			return this.TitleWithExts;
		}
	}
}
