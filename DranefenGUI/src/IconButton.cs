/*
 * Skinned button variant that changes only its defaults. When set to Inherit on a SkinnedForm, the
 * skin path and base colour come from the form's IconButton design if it supplies a value;
 * otherwise they come from a fixed path or the base default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	///     Professional Skinned IconButton 
	/// </summary>
	public sealed class IconButton : Button
	{
		private String m_SkinPath = "Skin_Data_IconButton";
		
		/// <summary>
		/// Default Constructor.
		/// </summary>
		public IconButton()
		{
		}

		/// <summary>
		///     Default Skin Path
		/// </summary>
		protected override string DefaultSkinPath
		{
			get
			{
				if ((this.SkinType == SkinType.Inherit) && (this.FindForm() is SkinnedForm))
				{
					var form = (SkinnedForm)this.FindForm();
					if (!string.IsNullOrEmpty(form.SkinDesign.IconButton.Path))
					{
						return form.SkinDesign.IconButton.Path;
					}
				}
				return m_SkinPath;
			}
		}

		/// <summary>
		///     Base Color
		/// </summary>
		protected override Color DefaultBaseColor
		{
			get
			{
				// Color.Empty from the form counts as unset and falls back to the base default.
				if (this.BaseColorType == SkinType.Inherit && (this.FindForm() is SkinnedForm))
				{
					var form = (SkinnedForm)this.FindForm();
					if (form.SkinDesign.IconButton.BaseColor != Color.Empty)
					{
						return form.SkinDesign.IconButton.BaseColor;
					}
				}
				return base.DefaultBaseColor;
			}
		}
	}
}
