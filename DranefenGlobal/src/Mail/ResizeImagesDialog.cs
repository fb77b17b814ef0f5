/*
 * Skinned dialog that asks whether outgoing images should be resized and, if so, to which preset
 * size. The outer choice is between resizing (radioButton4) and keeping the original size
 * (RadOriginal). HandleImageSize enables the inner panel of Small/Medium/Large options only while
 * resizing is chosen. SelectedSizeType turns the checked options into a CustomSizes value, and
 * SelectedSize maps that value to pixels through GetImageSize. On OK, the choice is first stored
 * in the application configuration if the remember box is ticked, and the dialog then closes with
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;

namespace Dranefen.Global.Mail
{
	/// <summary>
	/// Dialog that asks the user how much they want to resize the images of a message they're sending
	/// </summary>
	public class ResizeImagesDialog
		: SkinnedForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelSmall;

		private Dranefen.GUI.Button button1;
		private Dranefen.GUI.Button button2;
		private Dranefen.GUI.RadioButton radioButton1;
		private Dranefen.GUI.RadioButton RadSmall;
		private Dranefen.GUI.RadioButton radioButton2;
		private Dranefen.GUI.RadioButton radioButton4;
		private Dranefen.GUI.RadioButton RadOriginal;
		private Dranefen.GUI.CheckBox CheckRemember;
		/// <summary>
		/// Initializes a new instance of the <see cref="ResizeImagesDialog"/> class.
		/// </summary>
		public ResizeImagesDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelSmall = new System.Windows.Forms.Panel();
			this.RadSmall = new Dranefen.GUI.RadioButton();
			this.radioButton2 = new Dranefen.GUI.RadioButton();
			this.radioButton1 = new Dranefen.GUI.RadioButton();
			this.button2 = new Dranefen.GUI.Button();
			this.button1 = new Dranefen.GUI.Button();
			this.RadOriginal = new Dranefen.GUI.RadioButton();
			this.radioButton4 = new Dranefen.GUI.RadioButton();
			this.CheckRemember = new Dranefen.GUI.CheckBox();
			this.ContainerPanel.SuspendLayout();
			this.panelSmall.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.CheckRemember);
			this.ContainerPanel.Controls.Add(this.radioButton4);
			this.ContainerPanel.Controls.Add(this.RadOriginal);
			this.ContainerPanel.Controls.Add(this.button1);
			this.ContainerPanel.Controls.Add(this.button2);
			this.ContainerPanel.Controls.Add(this.panelSmall);
			this.ContainerPanel.Size = new System.Drawing.Size(311, 151);
			// 
			// panelSmall
			// 
			this.panelSmall.Controls.Add(this.RadSmall);
			this.panelSmall.Controls.Add(this.radioButton2);
			this.panelSmall.Controls.Add(this.radioButton1);
			this.panelSmall.Location = new System.Drawing.Point(24, 24);
			this.panelSmall.Name = "panelSmall";
			this.panelSmall.Size = new System.Drawing.Size(138, 62);
			this.panelSmall.TabIndex = 2;
			// 
			// RadSmall
			// 
			this.RadSmall.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.RadSmall.Checked = true;
			this.RadSmall.Location = new System.Drawing.Point(3, 3);
			this.RadSmall.Name = "RadSmall";
			this.RadSmall.Pushed = false;
			this.RadSmall.Size = new System.Drawing.Size(108, 16);
			this.RadSmall.SkinPath = "CustomControls.SkinnedRadioButton";
			this.RadSmall.TabIndex = 0;
			this.RadSmall.Text = "Small (640x480)";
			this.RadSmall.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButton2
			// 
			this.radioButton2.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.radioButton2.Checked = false;
			this.radioButton2.Location = new System.Drawing.Point(3, 22);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Pushed = false;
			this.radioButton2.Size = new System.Drawing.Size(120, 16);
			this.radioButton2.SkinPath = "CustomControls.SkinnedRadioButton";
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Text = "Medium (800x600)";
			this.radioButton2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioButton1
			// 
			this.radioButton1.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.radioButton1.Checked = false;
			this.radioButton1.Location = new System.Drawing.Point(3, 41);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Pushed = false;
			this.radioButton1.Size = new System.Drawing.Size(117, 16);
			this.radioButton1.SkinPath = "CustomControls.SkinnedRadioButton";
			this.radioButton1.TabIndex = 2;
			this.radioButton1.Text = "Large (1024x768)";
			this.radioButton1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.button2.Image = null;
			this.button2.Location = new System.Drawing.Point(226, 107);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 22);
			this.button2.SkinPath = "CustomControls.ThinButton";
			this.button2.TabIndex = 0;
			this.button2.Text = "OK";
			this.button2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.button2.Click += new System.EventHandler(this.HandleAccept);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Image = null;
			this.button1.Location = new System.Drawing.Point(144, 107);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 22);
			this.button1.SkinPath = "CustomControls.ThinButton";
			this.button1.TabIndex = 4;
			this.button1.Text = "Cancel";
			this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.button1.Click += new System.EventHandler(this.HandleCancel);
			// 
			// RadOriginal
			// 
			this.RadOriginal.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.RadOriginal.Checked = false;
			this.RadOriginal.Location = new System.Drawing.Point(6, 89);
			this.RadOriginal.Name = "RadOriginal";
			this.RadOriginal.Pushed = false;
			this.RadOriginal.Size = new System.Drawing.Size(112, 16);
			this.RadOriginal.SkinPath = "CustomControls.SkinnedRadioButton";
			this.RadOriginal.TabIndex = 3;
			this.RadOriginal.Text = "Original Dimensions";
			this.RadOriginal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.RadOriginal.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.HandleImageSize);
			// 
			// radioButton4
			// 
			this.radioButton4.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.radioButton4.Checked = true;
			this.radioButton4.Location = new System.Drawing.Point(6, 6);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Pushed = false;
			this.radioButton4.Size = new System.Drawing.Size(223, 16);
			this.radioButton4.SkinPath = "CustomControls.SkinnedRadioButton";
			this.radioButton4.TabIndex = 1;
			this.radioButton4.Text = "Resize to this image size before sending:";
			this.radioButton4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.radioButton4.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.HandleImageSize);
			// 
			// CheckRemember
			// 
			this.CheckRemember.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom)));
			this.CheckRemember.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
			this.CheckRemember.Checked = false;
			this.CheckRemember.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.CheckRemember.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CheckRemember.Location = new System.Drawing.Point(6, 130);
			this.CheckRemember.Name = "CheckRemember";
			this.CheckRemember.Pushed = false;
			this.CheckRemember.Size = new System.Drawing.Size(208, 17);
			this.CheckRemember.SkinPath = "CustomControls.SkinnedCheckBox";
			this.CheckRemember.TabIndex = 5;
			this.CheckRemember.Text = "Remember this size for the future";
			this.CheckRemember.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.CheckRemember.ThreeState = false;
			// 
			// ResizeImagesDialog
			// 
			this.AcceptButton = this.button2;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(321, 183);
			this.Name = "ResizeImagesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Resize Images";
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			this.panelSmall.ResumeLayout(false);
			this.panelSmall.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Gets the size of the picture selected by the user
		/// </summary>
		public Size SelectedSize
		{
			get
			{
				return GetImageSize(this.SelectedSizeType);
			}
		}

		/// <summary>
		/// Gets the image size the user selected
		/// </summary>
		public CustomSizes SelectedSizeType
		{
			get
			{
				// The inner size options count only when resizing is chosen. Large is the fallback
				// whenever neither Small nor Medium is checked.
				if(this.radioButton4.Checked)
				{
					if(this.RadSmall.Checked)
					{
						return CustomSizes.Small;
					}
					else if(this.radioButton2.Checked)
					{
						return CustomSizes.Medium;
					}
					else
					{
						return CustomSizes.Large;
					}
				}

				// Original is returned whenever the resize option is not checked, whatever the
				// inner options hold.
				return CustomSizes.Original;
			}
		}

		/// <summary>
		/// Occurs when a selection event has occurred
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleImageSize(object sender, EventArgs e)
		{
			// Both outer options call this handler, so the inner panel follows radioButton4.
			// Disabling it does not clear the inner options, and that is why SelectedSizeType
			// checks radioButton4 before reading them.
			this.panelSmall.Enabled = this.radioButton4.Checked;
		}

		/// <summary>
		/// Occurs to accept the selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleAccept(object sender, EventArgs e)
		{
			// Only the OK path can store the choice; Cancel never touches the configuration.
			if(this.CheckRemember.Checked)
			{
				MainApplication.Configuration.ResizeOnSendChoice = this.SelectedSizeType;
			}

			// DialogResult is set before Close so a caller using ShowDialog sees OK.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Occurs to cancel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleCancel(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Gets the image size for the given style size
		/// </summary>
		/// <param name="size"></param>
		/// <returns></returns>
		public static Size GetImageSize(CustomSizes size)
		{
			// Original, and any value no case matches, falls through to Size.Empty (0x0). For
			// example, Medium returns 800x600.
			if(size != CustomSizes.Original)
			{
				switch(size)
				{
						// medium 800,600
						// small 640x480
						// large 1024x768
						// original N/A

					case CustomSizes.Small:
						return new Size(640,480);
					case CustomSizes.Medium:
						return new Size(800,600);
					case CustomSizes.Large:
						return new Size(1024,768);
				}
			}

			return Size.Empty;
		}
	}
}
