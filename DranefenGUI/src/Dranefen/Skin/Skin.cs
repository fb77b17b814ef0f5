/*
 * Gives typed access to the images embedded as Dranefen.Skin.Skin: one ResourceManager is created
 * on first use, and every property asks it for the object under the key matching its own name and
 * casts that to Bitmap. Each read of a property calls GetObject again. The keys fall into prefix
 * groups: ImageTracker edges and corners, angle selector parts, colour-picker palettes,
 * folder-tree backgrounds in three sizes with Empty variants, and tree guides and placeholders.
 */
using System.Drawing;
using System.Resources;

namespace Dranefen.Skin
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.Skin.Skin.resources.
	/// </summary>
	internal sealed class Skin
	{
		/// <summary>
		/// Null until the ResourceManager property is first read; that check takes no lock.
		/// </summary>
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must equal the embedded resource name, namespace plus file
					// name, or the first lookup throws MissingManifestResourceException.
					resourceMan = new ResourceManager("Dranefen.Skin.Skin", typeof(Skin).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap CancelImage
		{
			// Keys are only checked at run time: GetObject gives null for a key not in the
			// resources, and the cast throws if the stored value is not a Bitmap.
			get { return (Bitmap)ResourceManager.GetObject("CancelImage"); }
		}

		internal static Bitmap OkImage
		{
			get { return (Bitmap)ResourceManager.GetObject("OkImage"); }
		}

		/// <summary>
		/// The eight ImageTracker images differ only in their suffix; when one is renamed, the
		/// property and its key string must change together.
		/// </summary>
		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_B
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_B"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_BL
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_BL"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_BR
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_BR"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_L
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_L"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_R
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_R"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_T
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_T"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_TL
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_TL"); }
		}

		internal static Bitmap Skin_AdvancedPictureBox_ImageTracker_TR
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AdvancedPictureBox_ImageTracker_TR"); }
		}

		/// <summary>
		/// The angle selector uses two images, a base and a button, looked up like the rest.
		/// </summary>
		internal static Bitmap Skin_AngleSelector_Base
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AngleSelector_Base"); }
		}

		internal static Bitmap Skin_AngleSelector_Button
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_AngleSelector_Button"); }
		}

		/// <summary>
		/// Four colour-picker palettes; each property read goes back to the ResourceManager rather
		/// than a field.
		/// </summary>
		internal static Bitmap Skin_ColorPicker_BrightnessPalette
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ColorPicker_BrightnessPalette"); }
		}

		internal static Bitmap Skin_ColorPicker_ColorAndBrightnessPalette
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ColorPicker_ColorAndBrightnessPalette"); }
		}

		internal static Bitmap Skin_ColorPicker_ColorAndSaturationPalette
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ColorPicker_ColorAndSaturationPalette"); }
		}

		internal static Bitmap Skin_ColorPicker_ColorPalette
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ColorPicker_ColorPalette"); }
		}

		/// <summary>
		/// Each of the three sizes has a normal image and one whose key adds the Empty suffix.
		/// </summary>
		internal static Bitmap Skin_FolderTreeViewImageBackground_Large
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_Large"); }
		}

		internal static Bitmap Skin_FolderTreeViewImageBackground_LargeEmpty
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_LargeEmpty"); }
		}

		internal static Bitmap Skin_FolderTreeViewImageBackground_Medium
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_Medium"); }
		}

		internal static Bitmap Skin_FolderTreeViewImageBackground_MediumEmpty
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_MediumEmpty"); }
		}

		internal static Bitmap Skin_FolderTreeViewImageBackground_Small
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_Small"); }
		}

		internal static Bitmap Skin_FolderTreeViewImageBackground_SmallEmpty
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_FolderTreeViewImageBackground_SmallEmpty"); }
		}

		internal static Bitmap Skin_Graphics_Form
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_Graphics_Form"); }
		}

		internal static Bitmap Skin_Graphics_Form_Buttons
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_Graphics_Form_Buttons"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_EmptyFolder
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_EmptyFolder"); }
		}

		/// <summary>
		/// Guide images come as Minus and Plus, each with an On variant under the same prefix.
		/// </summary>
		internal static Bitmap Skin_ImagesFolderTreeView_Guides_Minus
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_Guides_Minus"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_Guides_MinusOn
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_Guides_MinusOn"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_Guides_Plus
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_Guides_Plus"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_Guides_PlusOn
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_Guides_PlusOn"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_PictureBackground
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_PictureBackground"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_PreviewUnloaded
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_PreviewUnloaded"); }
		}

		internal static Bitmap Skin_ImagesFolderTreeView_ProcessingSubFolders
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_ImagesFolderTreeView_ProcessingSubFolders"); }
		}

		internal static Bitmap Skin_LoadingImage
		{
			get { return (Bitmap)ResourceManager.GetObject("Skin_LoadingImage"); }
		}

		/// <summary>
		/// This key has no Skin_ prefix unlike most here; the property still returns whatever is
		/// stored under exactly this string.
		/// </summary>
		internal static Bitmap TransparentField
		{
			get { return (Bitmap)ResourceManager.GetObject("TransparentField"); }
		}
	}
}
