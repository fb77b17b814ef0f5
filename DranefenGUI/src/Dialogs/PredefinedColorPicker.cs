using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI.Dialogs
{
	/// <summary>
	/// A grid of colour swatches: the web colours, the system colours or a custom list. Clicking
	/// a swatch selects its colour.
	/// </summary>
	public class PredefinedColorPicker : Control, ISupportInitialize
	{
		/// <summary>
		/// The colour sets the picker shows.
		/// </summary>
		public enum ColorSetType
		{
			Web,
			System,
			Custom
		}

		private const int CellSize = 16;
		private const int CellSpacing = 3;

		private ColorSetType colorSet = ColorSetType.Web;
		private List<Color> customColors = new List<Color>();
		private List<Color> colors = new List<Color>();
		private Color color = Color.Empty;
		private bool initializing;

		public event EventHandler SelectedColorChanged;
		public event EventHandler SelectedColorDoubleClicked;

		public PredefinedColorPicker()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw, true);
			UpdateColorsList();
		}

		/// <summary>
		/// Gets or sets the selected colour; Empty when none is selected.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the colour set shown.
		/// </summary>
		[DefaultValue(ColorSetType.Web)]
		public ColorSetType ColorSet
		{
			get { return colorSet; }
			set
			{
				colorSet = value;
				UpdateColorsList();
			}
		}

		/// <summary>
		/// Gets or sets the colours of the Custom set.
		/// </summary>
		public List<Color> CustomColors
		{
			get { return customColors; }
			set
			{
				customColors = value ?? new List<Color>();
				UpdateColorsList();
			}
		}

		/// <summary>
		/// Fills the swatches again from the colour set, e.g. after CustomColors changed.
		/// </summary>
		public void UpdateColorsList()
		{
			colors.Clear();
			switch (colorSet)
			{
				case ColorSetType.Custom:
					colors.AddRange(customColors);
					break;
				default:
					foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
					{
						Color c = Color.FromKnownColor(known);
						if (c.IsSystemColor == (colorSet == ColorSetType.System) && c.A == 255)
							colors.Add(c);
					}
					break;
			}
			if (!initializing)
				Invalidate();
		}

		private int Columns
		{
			get { return Math.Max(1, (ClientSize.Width - CellSpacing) / (CellSize + CellSpacing)); }
		}

		private Rectangle GetCellRectangle(int index)
		{
			return new Rectangle(CellSpacing + (index % Columns) * (CellSize + CellSpacing),
				CellSpacing + (index / Columns) * (CellSize + CellSpacing), CellSize, CellSize);
		}

		private int GetCellIndex(Point location)
		{
			for (int i = 0; i < colors.Count; i++)
			{
				if (GetCellRectangle(i).Contains(location))
					return i;
			}
			return -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			for (int i = 0; i < colors.Count; i++)
			{
				Rectangle cell = GetCellRectangle(i);
				using (SolidBrush brush = new SolidBrush(colors[i]))
					e.Graphics.FillRectangle(brush, cell);
				e.Graphics.DrawRectangle(colors[i].ToArgb() == color.ToArgb() && color != Color.Empty ? Pens.Black : Pens.Gray, cell);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = GetCellIndex(e.Location);
			if (index < 0)
				return;
			Color = colors[index];
			if (SelectedColorChanged != null)
				SelectedColorChanged(this, EventArgs.Empty);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (GetCellIndex(e.Location) >= 0 && SelectedColorDoubleClicked != null)
				SelectedColorDoubleClicked(this, EventArgs.Empty);
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			UpdateColorsList();
		}
	}
}
