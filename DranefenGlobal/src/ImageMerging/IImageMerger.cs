using System.Drawing;

namespace Dranefen.Global.ImageMerging
{
	/// <summary>
	/// Базовый интерфейс для присоединения изображения
	/// </summary>
	public interface IImageMerger
	{
		#region Properties

		/// <summary>
		/// Gets the default extensions.
		/// </summary>
		/// <value>The default extensions.</value>
		string DefaultExtension { get; }

		/// <summary>
		/// Gets the extensions.
		/// </summary>
		/// <value>The extensions.</value>
		string Extensions { get; }

		/// <summary>
		/// Gets the extensions title.
		/// </summary>
		/// <value>The extensions title.</value>
		string ExtensionsTitle { get; }

		#endregion

		/// <summary>
		/// Initializes the specified filename.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <param name="firstImage">The first image.</param>
		void Initialize(string filename, Bitmap firstImage);

		/// <summary>
		/// Adds the image.
		/// </summary>
		/// <param name="image">The image.</param>
		void AddImage(Bitmap image);

		/// <summary>
		/// Saves this instance.
		/// </summary>
		void Save();

		/// <summary>
		/// Закрывает
		/// </summary>
		void Close();

		/// <summary>
		/// Отменяет операцию
		/// </summary>
		void Cancel();
	}
}
