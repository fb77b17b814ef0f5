/*
 * Draws a skinned, scrollable container whose background colour comes from the skin rather than a
 * fixed value. The colour is read from pixel (1,1) of the skin's centre image for the Normal or
 * Disabled state and cached in panelBackColor. That cache is refreshed when skin data is read or
 * Enabled changes. Skin path and base colour come from the enclosing SkinnedForm's panel design
 * when the SkinType settings are Inherit. Non-client painting fills the corner square where both
 * scrollbars meet. Hit testing recomputes the scrollbar strips from the skin border sizes so that
 * only those strips report scroll hits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Dranefen.GUI.Design;

using Dranefen.General;

namespace Dranefen.GUI
{
	/// <summary>
	/// BaseContorl on steoriods with HScroll and VScroll
	/// </summary>
	[ToolboxItem(true)]
	[Designer(typeof(PanelDesigner))]
	public class Panel : Dranefen.GUI.BaseControl
	{
		#region Fields (9)

		/// <summary>
		/// Cached background colour; Color.Empty marks it as not yet derived, so the BackColor
		/// getter computes it on first read.
		/// </summary>
		private Color panelBackColor;

		private string resPath = "Skin_Data_Panel";
		private Color selectedPanelBackColor = System.Drawing.Color.Empty;

		#endregion Fields

		#region Constructors (1)

		public Panel()
		{
			// The panel has no caption and is skipped by Tab navigation.
			ShowText = false;
			TabStop = false;
		}

		#endregion Constructors

		#region Properties (6)

		public override System.Drawing.Color BackColor
		{
			get
			{
				// Lazily derives the colour from the skin. Setting BackColor to Color.Empty makes
				// the next read re-derive it.
				if (panelBackColor == System.Drawing.Color.Empty)
				{
					panelBackColor = GetPanelBackColor();
				}
				return panelBackColor;
			}
			set
			{
				panelBackColor = value;
				// Repaints so the new colour shows at once.
				Invalidate();
			}
		}


		protected override string DefaultSkinPath
		{
			get
			{
				// Inherit mode defers to the parent SkinnedForm's panel path, but only when that
				// path is non-empty; otherwise the built-in resource name is used.
				if(SkinType == SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm sFrm = (SkinnedForm)FindForm();
					if(!string.IsNullOrEmpty(sFrm.SkinDesign.Panel.Path))
						return sFrm.SkinDesign.Panel.Path;
				}
				return resPath;
			}
		}

		protected override Color DefaultBaseColor
		{
			get
			{
				if(BaseColorType == SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm sFrm = (SkinnedForm)FindForm();
					// Color.Empty in the form's design means "not set", so the base default
					// applies.
					if(sFrm.SkinDesign.Panel.BaseColor != Color.Empty)
						return sFrm.SkinDesign.Panel.BaseColor;
				}
				return base.DefaultBaseColor;
			}
		}

		/// <summary>
		/// Hidden from the designer, property grid, IntelliSense and binding; get and set still
		/// forward to the base.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public override bool Pushed
		{
			get
			{
				return base.Pushed;
			}
			set
			{
				base.Pushed = value;
			}
		}


		#region SkinChanger Property Overrides

		/// <summary>
		/// The Skin file to get the data from
		/// </summary>
		[DefaultValue("Skin_Data_Panel")]
		public override string SkinPath
		{
			// The DefaultValue attribute matches resPath, so the designer serializes SkinPath only
			// when it differs from that name.
			get { return base.SkinPath; }
			set
			{
				base.SkinPath = value;
			}
		}

		/// <summary>
		/// Unlike Pushed, this is exposed in the designer and serialized, so scrolling can be
		/// switched on at design time.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Bindable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override bool AutoScroll
		{
			get
			{
				return base.AutoScroll;
			}
			set
			{
				base.AutoScroll = value;
			}
		}

		#endregion SkinChanger Property Overrides

		/// <summary>
		/// Samples pixel (1,1) of the centre image for the current Enabled state, falling back to
		/// base.BackColor when that image is null. An enabled panel with no Normal centre never
		/// looks at the Disabled image.
		/// </summary>
		public System.Drawing.Color GetPanelBackColor()
		{
			if (Enabled)
			{
				if (CurrentStructure.Normal.Center != null)
					return CurrentStructure.Normal.Center.GetPixel(1, 1);
			}
			else if (CurrentStructure.Disabled.Center != null)
				return CurrentStructure.Disabled.Center.GetPixel(1, 1);
			return base.BackColor;
		}

		#endregion Properties

		#region Methods (4)

		// Protected Methods (4) 

		protected override void ReadTypeData(System.Xml.XmlNode typeData)
		{
			base.ReadTypeData(typeData);
			// Skin data has just been reloaded, so the cached colour is recomputed from the new
			// images.
			panelBackColor = GetPanelBackColor();
		}

		protected override void ClearNonClientBackground(PaintEventArgs pevent)
		{
            // Uses the parent's colour for the area outside the skin so it blends with the
            // surrounding container.
            if (Parent != null)
                base.ClearNonClientBackground(pevent, Parent.BackColor);
            else
                base.ClearNonClientBackground(pevent);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Enabled and disabled states sample different centre images, so the cache must follow
			// the state.
			panelBackColor = GetPanelBackColor();
		}

		protected override void OnNonClientPaint(PaintEventArgs pevent)
		{
			if (VScroll && HScroll)
			{
				// Fills the square between the two scrollbars, inside the right and bottom
				// borders. With Width 200, Height 100, borders 4 and bars 17, the square is at
				// (179,79) and is 17×17.
				pevent.Graphics.FillRectangle(
					new SolidBrush(
						GetPanelBackColor()),
						new Rectangle(new Point(Width - CurrentStructure.Normal.Right.Width - SystemInformation.VerticalScrollBarWidth,Height - CurrentStructure.Normal.Bottom.Height - SystemInformation.HorizontalScrollBarHeight),
						new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight)));

			}
			base.OnNonClientPaint(pevent);
		}

		protected override void OnWMNonClientHitTest(ref Message m)
		{
			//Implement own drag/resize detection behavour but keep the WndProc because we need the mouse position for all hittests

			IntPtr hit = m.LParam;

			// LParam packs screen coordinates; Point(int) takes X from the low 16 bits and Y from
			// the high 16 bits.
			Point mousePosition = new Point(unchecked((int)hit.ToInt64()));
			Rectangle rhScrollCheckRect = new Rectangle(
				new Point(CurrentStructure.Normal.Left.Width, Height - SystemInformation.HorizontalScrollBarHeight - CurrentStructure.Normal.Bottom.Height),
				new Size(Width - CurrentStructure.Normal.Left.Width - CurrentStructure.Normal.Right.Width, SystemInformation.HorizontalScrollBarHeight));

			// Converts the strip to screen coordinates to match the mouse position, then shifts it
			// up and left by the skin's top-left piece.
			rhScrollCheckRect.Location = PointToScreen(rhScrollCheckRect.Location);
			rhScrollCheckRect.X -= CurrentStructure.Normal.TopLeft.Width;
			rhScrollCheckRect.Y -= CurrentStructure.Normal.TopLeft.Height;

			Rectangle rVScrollCheckRect = new Rectangle(
				new Point(Width - CurrentStructure.Normal.Right.Width - SystemInformation.VerticalScrollBarWidth, CurrentStructure.Normal.TopRight.Height),
				new Size(SystemInformation.VerticalScrollBarWidth, Height - CurrentStructure.Normal.TopRight.Height - CurrentStructure.Normal.BottomRight.Height));

			rVScrollCheckRect.Location = PointToScreen(rVScrollCheckRect.Location);
			rVScrollCheckRect.X -= CurrentStructure.Normal.TopLeft.Width;
			rVScrollCheckRect.Y -= CurrentStructure.Normal.TopLeft.Height;

			if (HScroll)
			{
				if (VScroll)
				{
					// With both bars shown, the horizontal strip moves left by one bar width and
					// the vertical strip moves up by one bar height.
					rhScrollCheckRect.X -= SystemInformation.VerticalScrollBarWidth;
					rVScrollCheckRect.Y -= SystemInformation.HorizontalScrollBarHeight;
				}
			}

			// Any scroll hit from default processing is first turned into HTCLIENT. As a result,
			// only the strips computed here can yield a scroll hit.
			if ((m.Result.ToInt64() == (long)GUIWin32.HT.HTHSCROLL) ||
				(m.Result.ToInt64() == (long)GUIWin32.HT.HTVSCROLL))
			{
				m.Result = (IntPtr)GUIWin32.HT.HTCLIENT;
			}

			// The horizontal strip is checked first, so a point inside both strips reports
			// HTHSCROLL.
			if (HScroll && Geometry.IsPointInRectangle(mousePosition, rhScrollCheckRect))
				m.Result = (IntPtr)GUIWin32.HT.HTHSCROLL;
			else if (VScroll && Geometry.IsPointInRectangle(mousePosition, rVScrollCheckRect))
				m.Result = (IntPtr)GUIWin32.HT.HTVSCROLL;
		}

		#endregion Methods
	}

}
