/*
 * Lets the user pick a new width and height for an image of a given size, either as percentages of
 * that size or as pixels, with an optional lock on the aspect ratio. The constructor works out a
 * pixel ceiling and the matching percent ceiling. The value, unit and check box handlers then keep
 * the two numeric boxes, the two unit combo boxes and newSize in step. A shared isChanging flag
 * lets one handler write to other controls without their handlers running again. Callers read
 * NewSize and OriginalSizeChanged once the dialog has closed.
 */
using System;

using System.ComponentModel;

using System.Drawing;

using System.Windows.Forms;



namespace Dranefen.GUI.Dialogs

{

	/// <summary>Defines a resize dialog.</summary>

	public sealed class ResizeDialog : SkinnedForm

	{

		/// <summary>Creates an instance of a dialog.</summary>

		/// <param name="originalSize">The original size.</param>

		/// <param name="showFixedSize">Whether to show the fixed size.</param>

		public ResizeDialog(Size originalSize, bool showFixedSize)

		{

			this.InitializeComponent();

			this.currentSize = originalSize;

			this.newSize = originalSize;

			// Held true while the controls are set up below, so UnitsChanged and the value
			// handlers ignore the index and maximum changes made here.
			this.isChanging = true;

			// Width over height as a float, used to link the boxes in pixel mode; 1920x1080 gives
			// about 1.778.
			this.aspectRatio = (float)this.currentSize.Width / this.currentSize.Height;

			// Each side may grow to five times its size, but to no more than 10000 pixels.
			float maxWidth = Math.Min(this.currentSize.Width * 5, 10000);

			float maxHeight = Math.Min(this.currentSize.Height * 5, 10000);

			// The smaller growth factor is used for both sides, so the ceiling keeps the original
			// ratio: 1920x1080 gives min(9600/1920, 5400/1080) = 5 and a ceiling of 9600x5400,
			// while 4000x3000 gives min(10000/4000, 10000/3000) = 2.5 and a ceiling of 10000x7500.
			float multiplicator = Math.Min(maxWidth / this.currentSize.Width, maxHeight / this.currentSize.Height);

			this.maximumSize = new Size((int)(this.currentSize.Width * multiplicator), (int)(this.currentSize.Height * multiplicator));

			// The division is on ints and is truncated before the multiply: 9600/1920 gives 500,
			// while 10000/4000 and 7500/3000 each give 2 and so 200.
			this.maxPercent = new Size(this.maximumSize.Width / this.currentSize.Width * 100, this.maximumSize.Height / this.currentSize.Height * 100);

			// The boxes start in percent mode, so their ceilings are the percent limits.
			this.numericWidth.Maximum = this.maxPercent.Width;

			this.numericHeight.Maximum = this.maxPercent.Height;

			this.unitsWidth.SelectedIndex = 0;

			this.unitsHeight.SelectedIndex = 0;

			this.isChanging = false;

			// Set after isChanging is cleared, so choosing Pixels (index 1) runs UnitsChanged,
			// which switches both combo boxes and the box ranges to pixels; index 0 keeps the
			// percent setup made above.
			int index = showFixedSize ? 1 : 0;

			this.unitsWidth.SelectedIndex = index;

		}



		/// <summary>Clean up any resources being used.</summary>

		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>

		protected override void Dispose(bool disposing)

		{

			if (disposing && (this.components != null))

				this.components.Dispose();

			base.Dispose(disposing);

		}



		#region Windows Form Designer generated code



		/// <summary>Required method for Designer support.</summary>

		private void InitializeComponent()

		{

			this.buttonOk = new Button();

			this.labelHeight = new System.Windows.Forms.Label();

			this.labelWidth = new System.Windows.Forms.Label();

			this.numericHeight = new System.Windows.Forms.NumericUpDown();

			this.numericWidth = new System.Windows.Forms.NumericUpDown();

			this.aspectRatioCheckBox = new CheckBox();

			this.buttonCancel = new Button();

			this.unitsWidth = new System.Windows.Forms.ComboBox();

			this.unitsHeight = new System.Windows.Forms.ComboBox();

			this.aspectRatioPicture = new System.Windows.Forms.PictureBox();

			this.ContainerPanel.SuspendLayout();

			((ISupportInitialize)(this.numericHeight)).BeginInit();

			((ISupportInitialize)(this.numericWidth)).BeginInit();

			((ISupportInitialize)(this.aspectRatioPicture)).BeginInit();

			this.SuspendLayout();

			// 

			// ContainerPanel

			// 

			this.ContainerPanel.Controls.Add(this.aspectRatioPicture);

			this.ContainerPanel.Controls.Add(this.unitsHeight);

			this.ContainerPanel.Controls.Add(this.unitsWidth);

			this.ContainerPanel.Controls.Add(this.buttonCancel);

			this.ContainerPanel.Controls.Add(this.buttonOk);

			this.ContainerPanel.Controls.Add(this.labelHeight);

			this.ContainerPanel.Controls.Add(this.labelWidth);

			this.ContainerPanel.Controls.Add(this.numericHeight);

			this.ContainerPanel.Controls.Add(this.numericWidth);

			this.ContainerPanel.Controls.Add(this.aspectRatioCheckBox);

			this.ContainerPanel.Size = new Size(254, 113);

			// 

			// buttonOk

			// 

			this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			this.buttonOk.BaseColor = Color.FromArgb(20, 20, 20);

			this.buttonOk.DialogResult = DialogResult.OK;

			this.buttonOk.Image = Properties.Resources.ButtonOk;

			this.buttonOk.Location = new Point(180, 86);

			this.buttonOk.Name = "buttonOk";

			this.buttonOk.Size = new Size(70, 24);

			this.buttonOk.SkinPath = "Button";

			this.buttonOk.TabIndex = 5;

			this.buttonOk.Text = "OK";

			this.buttonOk.TextAlign = ContentAlignment.MiddleCenter;

			// 

			// labelHeight

			// 

			this.labelHeight.AutoSize = true;

			this.labelHeight.Location = new Point(8, 37);

			this.labelHeight.Name = "labelHeight";

			this.labelHeight.Size = new Size(42, 13);

			this.labelHeight.TabIndex = 25;

			this.labelHeight.Text = "Height:";

			// 

			// labelWidth

			// 

			this.labelWidth.AutoSize = true;

			this.labelWidth.Location = new Point(8, 15);

			this.labelWidth.Name = "labelWidth";

			this.labelWidth.Size = new Size(39, 13);

			this.labelWidth.TabIndex = 26;

			this.labelWidth.Text = "Width:";

			// 

			// numericHeight

			// 

			this.numericHeight.Location = new Point(50, 35);

			this.numericHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });

			this.numericHeight.Name = "numericHeight";

			this.numericHeight.Size = new Size(79, 20);

			this.numericHeight.TabIndex = 2;

			this.numericHeight.Value = new decimal(new int[] { 100, 0, 0, 0 });

			this.numericHeight.ValueChanged += new EventHandler(this.HeightValueChanged);

			this.numericHeight.Scroll += new ScrollEventHandler(this.HeightScroll);

			// 

			// numericWidth

			// 

			this.numericWidth.Location = new Point(50, 11);

			this.numericWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });

			this.numericWidth.Name = "numericWidth";

			this.numericWidth.Size = new Size(79, 20);

			this.numericWidth.TabIndex = 0;

			this.numericWidth.ThousandsSeparator = true;

			this.numericWidth.Value = new decimal(new int[] { 100, 0, 0, 0 });

			this.numericWidth.ValueChanged += new EventHandler(this.WidthValueChanged);

			this.numericWidth.Scroll += new ScrollEventHandler(this.WidthScroll);

			// 

			// aspectRatioCheckBox

			// 

			this.aspectRatioCheckBox.BaseColor = Color.FromArgb(20, 20, 20);

			this.aspectRatioCheckBox.Checked = true;

			this.aspectRatioCheckBox.CheckState = CheckState.Checked;

			this.aspectRatioCheckBox.Location = new Point(50, 62);

			this.aspectRatioCheckBox.Name = "aspectRatioCheckBox";

			this.aspectRatioCheckBox.Pushed = false;

			this.aspectRatioCheckBox.Size = new Size(125, 17);

			this.aspectRatioCheckBox.SkinPath = "CheckBox";

			this.aspectRatioCheckBox.TabIndex = 4;

			this.aspectRatioCheckBox.Text = "Keep aspect ratio";

			this.aspectRatioCheckBox.TextAlign = ContentAlignment.MiddleLeft;

			this.aspectRatioCheckBox.ThreeState = false;

			this.aspectRatioCheckBox.CheckedChanged += new CheckBox.CheckedChangedHandler(this.AspectRatioCheckedChanged);

			// 

			// buttonCancel

			// 

			this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			this.buttonCancel.BaseColor = Color.FromArgb(20, 20, 20);

			this.buttonCancel.DialogResult = DialogResult.Cancel;

			this.buttonCancel.Image = Properties.Resources.ButtonCancel;

			this.buttonCancel.Location = new Point(107, 86);

			this.buttonCancel.Name = "buttonCancel";

			this.buttonCancel.Size = new Size(70, 24);

			this.buttonCancel.SkinPath = "Button";

			this.buttonCancel.TabIndex = 6;

			this.buttonCancel.Text = "Cancel";

			this.buttonCancel.TextAlign = ContentAlignment.MiddleCenter;

			this.buttonCancel.Click += new EventHandler(this.ButtonDefaultClick);

			// 

			// unitsWidth

			// 

			this.unitsWidth.DropDownStyle = ComboBoxStyle.DropDownList;

			this.unitsWidth.FormattingEnabled = true;

			this.unitsWidth.Items.AddRange(new object[] { "Percent", "Pixels" });

			this.unitsWidth.Location = new Point(135, 11);

			this.unitsWidth.MaxDropDownItems = 2;

			this.unitsWidth.Name = "unitsWidth";

			this.unitsWidth.Size = new Size(91, 21);

			this.unitsWidth.TabIndex = 1;

			this.unitsWidth.SelectedIndexChanged += new EventHandler(this.UnitsChanged);

			// 

			// unitsHeight

			// 

			this.unitsHeight.DropDownStyle = ComboBoxStyle.DropDownList;

			this.unitsHeight.FormattingEnabled = true;

			this.unitsHeight.Items.AddRange(new object[] { "Percent", "Pixels" });

			this.unitsHeight.Location = new Point(135, 35);

			this.unitsHeight.MaxDropDownItems = 2;

			this.unitsHeight.Name = "unitsHeight";

			this.unitsHeight.Size = new Size(91, 21);

			this.unitsHeight.TabIndex = 3;

			this.unitsHeight.SelectedIndexChanged += new EventHandler(this.UnitsChanged);

			// 

			// aspectRatioPicture

			// 

			this.aspectRatioPicture.BackgroundImage = Properties.Resources.AspectRatioChain;

			this.aspectRatioPicture.BackgroundImageLayout = ImageLayout.None;

			this.aspectRatioPicture.Location = new Point(228, 15);

			this.aspectRatioPicture.Name = "aspectRatioPicture";

			this.aspectRatioPicture.Size = new Size(19, 43);

			this.aspectRatioPicture.TabIndex = 32;

			this.aspectRatioPicture.TabStop = false;

			// 

			// ResizeDialog

			// 

			this.AcceptButton = this.buttonOk;

			this.CancelButton = this.buttonCancel;

			this.CanSize = false;

			this.ClientSize = new Size(264, 145);

			this.MaximumSize = new Size(1290, 1001);

			this.Name = "ResizeDialog";

			this.ShowInTaskbar = false;

			this.StartPosition = FormStartPosition.CenterParent;

			this.Text = "Resize";

			this.ContainerPanel.ResumeLayout(false);

			this.ContainerPanel.PerformLayout();

			((ISupportInitialize)(this.numericHeight)).EndInit();

			((ISupportInitialize)(this.numericWidth)).EndInit();

			((ISupportInitialize)(this.aspectRatioPicture)).EndInit();

			this.ResumeLayout(false);

		}



		#endregion



		#region Methods



		/// <summary>Width value has been changed.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A EventArgs that contains no event data.</param>

		private void WidthValueChanged(object sender, EventArgs e)

		{

			// Skipped while the constructor or another handler is writing to the boxes, which
			// stops the width and height handlers from calling each other back.
			if (!this.isChanging)

			{

				this.isChanging = true;

				// In percent mode the box holds a percent of the original width: 1920 at 50 gives
				// 960.
				if (this.isPercent)

					this.newSize.Width = (int)Math.Round(this.currentSize.Width * ((float)this.numericWidth.Value / 100));

				else

					this.newSize.Width = (int)this.numericWidth.Value;

				if (this.aspectRatioCheckBox.Checked)

				{

					if (this.isPercent)

					{

						// Both boxes show the same percent, and the height comes from that percent
						// rather than from the ratio, so 1920x1080 at 50 gives a height of 540.
						this.numericHeight.Value = this.numericWidth.Value;

						this.newSize.Height = (int)Math.Round(this.currentSize.Height * ((float)this.numericWidth.Value / 100));

					}

					else

					{

						// The height follows the width through the ratio, truncated and kept at
						// least 1: a width of 960 on 1920x1080 gives (int)(960 / 1.778) = 540.
						this.newSize.Height = Math.Max(1, (int)(this.newSize.Width / this.aspectRatio));

						this.numericHeight.Value = this.newSize.Height;

					}

				}

				// Cleared before TestChange, so the next user edit is handled again and hasChanged
				// sees both final sides of newSize.
				this.isChanging = false;

				this.TestChange();

			}

		}



		/// <summary>Height value has been changed.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A EventArgs that contains no event data.</param>

		private void HeightValueChanged(object sender, EventArgs e)

		{

			// Mirrors WidthValueChanged with the roles of width and height swapped.
			if (!this.isChanging)

			{

				this.isChanging = true;

				if (this.isPercent)

					this.newSize.Height = (int)Math.Round(this.currentSize.Height * ((float)this.numericHeight.Value / 100));

				else

					this.newSize.Height = (int)this.numericHeight.Value;

				if (this.aspectRatioCheckBox.Checked)

				{

					if (this.isPercent)

					{

						// In percent mode both boxes show the same percent and the width comes
						// from it: a height of 50 percent on 1920x1080 gives a width of 960.
						this.numericWidth.Value = this.numericHeight.Value;

						this.newSize.Width = (int)Math.Round(this.currentSize.Width * ((float)this.numericHeight.Value / 100));

					}

					else

					{

						// For 1920x1080 and a height of 500, the width is (int)(500 * 1.777) =
						// 888. It is at least 1, the box's minimum.
						this.newSize.Width = Math.Max(1, (int)(this.newSize.Height * this.aspectRatio));

						this.numericWidth.Value = this.newSize.Width;

					}

				}

				this.isChanging = false;

				this.TestChange();

			}

		}



		/// <summary>Width control has been scrolled.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A ScrollEventArgs that contains the event data.</param>

		private void WidthScroll(object sender, ScrollEventArgs e)

		{

			// Setting Value raises ValueChanged, so a scroll takes the same path as typing into
			// the width box.
			this.numericWidth.Value = e.NewValue;

		}



		/// <summary>Height control has been scrolled.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A ScrollEventArgs that contains the event data.</param>

		private void HeightScroll(object sender, ScrollEventArgs e)

		{

			// Routes the scroll through HeightValueChanged by way of the box's ValueChanged event.
			this.numericHeight.Value = e.NewValue;

		}



		/// <summary>Aspect ratio check box has changed.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A EventArgs that contains no event data.</param>

		private void AspectRatioCheckedChanged(object sender, EventArgs e)

		{

			// Turning the lock back on resets both boxes and newSize to the original size, so the
			// ratio starts from an exact match; turning it off only hides the chain picture and
			// keeps the values.
			if (this.aspectRatioCheckBox.Checked)

			{

				// Stops the value handlers from recomputing newSize from one box while both boxes
				// are rewritten below.
				this.isChanging = true;

				if (this.isPercent)

				{

					this.numericWidth.Value = 100;

					this.numericHeight.Value = 100;

				}

				else

				{

					this.numericWidth.Value = this.currentSize.Width;

					this.numericHeight.Value = this.currentSize.Height;

				}

				this.aspectRatioPicture.Visible = true;

				// With newSize equal to the original, TestChange sets hasChanged to false.
				this.newSize = this.currentSize;

				this.isChanging = false;

				this.TestChange();

			}

			else

				this.aspectRatioPicture.Visible = false;

		}



		/// <summary>Test if new size is different than current.</summary>

		private void TestChange()

		{

			// hasChanged is refreshed from the two value handlers and from a reset through the
			// check box.
			this.hasChanged = this.newSize.Width != this.currentSize.Width || this.newSize.Height != this.currentSize.Height;

		}



		/// <summary>Retrieves the default size being used.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A EventArgs that contains no event data.</param>

		private void ButtonDefaultClick(object sender, EventArgs e)

		{

			// Wired to the Cancel button's Click, so NewSize reports the original size once the
			// dialog is cancelled.
			this.newSize = this.currentSize;

		}



		/// <summary>Gets the new size.</summary>

		public Size NewSize

		{

      get { return this.newSize; }

    }



		/// <summary>Gets a boolean value indicating whether the original size has been changed or not.</summary>

		public bool OriginalSizeChanged

		{

      // Holds the result of the last TestChange call; it stays false until a value handler or the
      // check box has run it.
      get { return this.hasChanged; }

    }



		/// <summary>Units combo box has changed.</summary>

		/// <param name="sender">The source of the event.</param>

		/// <param name="e">A EventArgs that contains no event data.</param>

		private void UnitsChanged(object sender, EventArgs e)

		{

			// Guarded because setting the other combo box's index below raises this handler again.
			if (!this.isChanging)

			{

				this.isChanging = true;

				System.Windows.Forms.ComboBox senderCombo = sender as System.Windows.Forms.ComboBox;

				// Copies the chosen unit to the other combo box.
				if (senderCombo == this.unitsWidth)

				{

					this.unitsHeight.SelectedIndex = this.unitsWidth.SelectedIndex;

				}

				else

				{

					this.unitsWidth.SelectedIndex = this.unitsHeight.SelectedIndex;

				}

				// isPercent is true in percent mode. Both combo boxes always share one unit.
				this.isPercent = senderCombo.SelectedIndex == 0;

				if (this.isPercent)

				{

					// The maxima are set before the values so each new value lies inside its new
					// range, since a NumericUpDown throws when Value is set outside Minimum and
					// Maximum.
					this.numericWidth.Maximum = this.maxPercent.Width;

					this.numericHeight.Maximum = this.maxPercent.Height;

					// newSize is turned back into a rounded percent and capped at the ceiling: 960
					// of 1920 gives 50.
					this.numericWidth.Value = Math.Min((int)Math.Round((float)this.newSize.Width / this.currentSize.Width * 100), this.maxPercent.Width);

					this.numericHeight.Value = Math.Min((int)Math.Round((float)this.newSize.Height / this.currentSize.Height * 100), this.maxPercent.Height);

				}

				else

				{

					this.numericWidth.Maximum = this.maximumSize.Width;

					this.numericHeight.Maximum = this.maximumSize.Height;

					// In pixel mode the boxes show newSize directly; the value handlers stay
					// silent, so the switch itself does not change newSize.
					this.numericWidth.Value = this.newSize.Width;

					this.numericHeight.Value = this.newSize.Height;

				}

				this.isChanging = false;

			}

		}



		#endregion



		#region Fields



		/// <summary>Required designer variable.</summary>

		private IContainer components;



		/// <summary>OK button.</summary>

		private Button buttonOk;



		/// <summary>Height label.</summary>

		private System.Windows.Forms.Label labelHeight;



		/// <summary>Width label.</summary>

		private System.Windows.Forms.Label labelWidth;



		/// <summary>Height value.</summary>

		private System.Windows.Forms.NumericUpDown numericHeight;



		/// <summary>Width value.</summary>

		private System.Windows.Forms.NumericUpDown numericWidth;



		/// <summary>Keep aspect ratio check box.</summary>

		private CheckBox aspectRatioCheckBox;



		/// <summary>Cancel button.</summary>

		private Button buttonCancel;



		/// <summary>Width units.</summary>

		private System.Windows.Forms.ComboBox unitsWidth;



		/// <summary>Height units.</summary>

		private System.Windows.Forms.ComboBox unitsHeight;



		/// <summary>Aspect ratio picture.</summary>

		private System.Windows.Forms.PictureBox aspectRatioPicture;



		/// <summary>Maximum size.</summary>

		private Size maximumSize;



		/// <summary>Original size.</summary>

		private Size currentSize;



		/// <summary>New Size.</summary>

		private Size newSize;



		/// <summary>Maximum percent.</summary>

		private Size maxPercent;



		/// <summary>Has changed?.</summary>

		private bool hasChanged;



		/// <summary>Is changing?.</summary>

		private bool isChanging;



		/// <summary>Is using percent?.</summary>

		private bool isPercent = true;



		/// <summary>Width/height aspect ratio.</summary>

		private float aspectRatio = 1;



		#endregion

	}

}
