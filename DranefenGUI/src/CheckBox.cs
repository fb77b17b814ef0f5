using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Dranefen.GUI
{
	/// <summary>
	/// This component unites a label and a checkbox into a single component.
	/// Useful for file lists with checkboxes next to filenames.
	/// Supports an optional indeterminate state.
	/// </summary>
	[ToolboxItem(true), DefaultEvent("CheckedChanged")]
	public sealed class CheckBox : BaseControl
	{
		#region Initialisation

		public CheckBox() 
		{
			// standard:
			ShowText = false;
			SupportsAutoSize = true;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the default skin path, taken from the form's skin design when inherited.
		/// This property can be overridden by controls to provide different default gfx paths in different controls
		/// which are based on the same base class (i.e. they all use the path in this buffer and then call LoadSkin)
		/// </summary>
		protected override string DefaultSkinPath
		{
			get
			{
				// Inherit only takes effect when the control sits on a SkinnedForm; an empty skin
				// path there also falls back to the built-in default below.
				if (SkinType == SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm sf = ((SkinnedForm) FindForm());
					if (! string.IsNullOrEmpty(sf.SkinDesign.CheckBox.Path))
					{
						return sf.SkinDesign.CheckBox.Path;
					}
				}
				return @"Buttons\CheckBox\";
			}
		}

		/// <summary>
		/// This property is initially used to load the skin and is set as the new BaseColor when the skin
		/// is loaded in case UseCustomColor == false. Don't override it!
		/// </summary>
		protected override Color DefaultBaseColor
		{
			get
			{
				// inheriting from form skin design?
				if (BaseColorType == SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm sf = ((SkinnedForm) FindForm());
					// Color.Empty means the form design sets no check box colour, so the base
					// default is used instead.
					if (sf.SkinDesign.CheckBox.BaseColor != Color.Empty)
					{
						return sf.SkinDesign.CheckBox.BaseColor;
					}
				}
				return base.DefaultBaseColor;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether the checkbox has a third state ("indeterminate"). Turning it off changes
		/// an indeterminate CheckState to checked.
		/// </summary>
		public bool ThreeState
		{
			get { return threeState; }
			set
			{
				threeState = value;
	
				if (! threeState)
				{
					if (CheckState == CheckState.Indeterminate)
					{
						// Writes the field, not the property, so turning ThreeState off raises
						// neither CheckStateChanged nor CheckedChanged.
						checkState = CheckState.Checked;
					}
				}

				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether the checkbox has its checkmark. It may not have a checkmark but
		/// a different checkstate like "indeterminate" - in this case Checked will be false.
		/// Setting this value to false will change the checkstate to unchecked.
		/// Use this for easy checkmark toggling instead of translating between true/false and CheckState.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				// CheckedChanged is raised on every set, even when the value is unchanged.
				_checked = value;
				if (! _checked)
				{
					if (CheckState != CheckState.Unchecked)
					{
						checkState = CheckState.Unchecked;
					}
				}
				// Setting true keeps an Indeterminate state as it is, since only Unchecked is
				// promoted to Checked.
				if (_checked && CheckState == CheckState.Unchecked)
				{
					checkState = CheckState.Checked;
				}

				Invalidate();
				OnCheckedChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the checked state. May be changed by code.
		/// </summary>
		public CheckState CheckState
		{
			get { return checkState; }
			set
			{
				checkState = value;
				// Checked and CheckState must agree: any state other than Unchecked means Checked
				// is true.
				if (checkState != CheckState.Unchecked)
				{
					// ensure consistency with _checked  
					if (! _checked)
					{
						_checked = true;
					}
				}

				// Assigning Indeterminate switches ThreeState on so the state stays reachable by
				// clicking.
				if (checkState == CheckState.Indeterminate && ! threeState)
				{
					threeState = true;
				}

				if (checkState == CheckState.Unchecked && _checked)
				{
					_checked = false;
				}

				Invalidate();
				// Only CheckStateChanged is raised here; changes to _checked made above do not
				// raise CheckedChanged.
				OnCheckStateChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Paints the current state of the checkbox (unchecked/checked/indeterminate).
		/// </summary>
		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint (pevent);

			// text:
			// ReSharper disable RedundantAssignment
			DrawText(pevent, new Rectangle(CurrentStructure.Normal.Center.Width, 0, ClientRectangle.Width - CurrentStructure.Normal.Center.Width, Height));
			// ReSharper restore RedundantAssignment

			// checkbox:
			switch (CheckState)
			{
				case CheckState.Checked:
					if (UseBaseColor)
					{
						// The tinted base image goes first so the normal or disabled image is
						// drawn over it.
						pevent.Graphics.DrawImageUnscaled(baseCheckedImages.Base, new Point(0, 0));
					}
					if (Enabled)
					{
						pevent.Graphics.DrawImageUnscaled(baseCheckedImages.Normal, new Point(0, 0));
					}
					else
					{
						pevent.Graphics.DrawImageUnscaled(baseCheckedImages.Disabled, new Point(0, 0));
					}
					break;

				case CheckState.Indeterminate:
					if (UseBaseColor)
					{
						pevent.Graphics.DrawImageUnscaled(baseIndeterminateImages.Base, new Point(0, 0));
					}
					if (Enabled)
					{
						pevent.Graphics.DrawImageUnscaled(baseIndeterminateImages.Normal, new Point(0, 0));
					}
					else
					{
						pevent.Graphics.DrawImageUnscaled(baseIndeterminateImages.Disabled, new Point(0, 0));
					}
					break;
			}
		}

		protected override Size GetAutoSize()
		{
			Size ret = Size.Empty;
			// Returns Size.Empty until the skin is loaded, because the image sizes are unknown
			// before then.
			if (InitialSkinLoaded)
			{
				ret.Height = CurrentStructure.Normal.Center.Height;
				int checkWidth = 0;
				switch (CheckState)
				{
					case CheckState.Unchecked:
					// Unchecked has no image of its own and is measured with the checked image.
					case CheckState.Checked:
						checkWidth += baseCheckedImages.Normal.Width;
						break;

					case CheckState.Indeterminate:
						checkWidth += baseIndeterminateImages.Normal.Width;
						break;
				}
				// Example: a 13 px check image and text measuring 60 px give a width of 73.
				ret.Width = checkWidth + TextRenderer.MeasureText(Text, Font).Width;
			}

			return ret;
		}

		/// <summary>
		/// Handles click to change checkbox state.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			// The cycle is Checked, Indeterminate (only with ThreeState), Unchecked, Checked.
			switch (CheckState)
			{
				case CheckState.Checked:
					if (ThreeState)
					{
						CheckState = CheckState.Indeterminate;
					}
					else
					{
						CheckState = CheckState.Unchecked;
						// The CheckState setter raises only CheckStateChanged, so Checked is also
						// set to raise CheckedChanged.
						Checked = false;
					}
					break;

				case CheckState.Indeterminate:
					CheckState = CheckState.Unchecked;
					Checked = false;
					break;

				case CheckState.Unchecked:
					CheckState = CheckState.Checked;
					Checked = true;
					break;
			}

			Invalidate();
			base.OnClick (e);
		}

		protected override void ReadTypeData(XmlNode typeData)
		{
			for (XmlNode n = typeData.FirstChild; n != null; n = n.NextSibling)
			{
				switch (n.Name)
				{
					case "checked":
						ReadSolidImageData(n, baseCheckedImages);
						break;

					case "indeterminate":
						ReadSolidImageData(n, baseIndeterminateImages);
						break;
					default:
						break;
				}
			}

			// Forced, so the colour is applied to both newly read base images even if it equals
			// the loaded one.
			ApplyBaseColor(true);
		}

		protected override void ApplyBaseColor(bool force)
		{
			// Without force, the tint is only redone once images exist and the colour differs from
			// the one already applied.
			if (force || (baseCheckedImages.Normal != null && BaseColor != CurrentlyLoadedBaseColor))
			{
				ApplyColorToBase(baseCheckedImages.Base, BaseColor);
				ApplyColorToBase(baseIndeterminateImages.Base, BaseColor);
			}

			// Passes false because this control's own images were handled above.
			base.ApplyBaseColor(false);
		}

        #endregion

        #region Fields

        private bool threeState;
        private bool _checked;
        private CheckState checkState = CheckState.Unchecked;
        private readonly BaseControl.SolidImageStructure baseCheckedImages = new SolidImageStructure();
        private readonly BaseControl.SolidImageStructure baseIndeterminateImages = new SolidImageStructure();

        #endregion

        #region Special

        public delegate void CheckedChangedHandler(object sender, EventArgs e);

        public delegate void CheckStateChangedHandler(object sender, EventArgs e);

        public event CheckedChangedHandler CheckedChanged;

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(sender, e);
            }
        }

        public event CheckStateChangedHandler CheckStateChanged;

        private void OnCheckStateChanged(object sender, EventArgs e)
        {
            if (CheckStateChanged != null)
            {
                CheckStateChanged(sender, e);
            }
        }

        #endregion
    }
}
