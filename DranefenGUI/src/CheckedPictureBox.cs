/*
 * Shows a thumbnail inside a bordered panel, with a skinned checkbox beneath it that carries the
 * image name. The selection state lives only in the checkbox's Checked value. Clicking the image
 * toggles that value, and the checkbox's CheckedChanged is passed on as SelectionChanged. The
 * border panel's back color shows the state: the hover color on mouse enter, the active color when
 * focus enters the control, and the plain color on Leave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.Thumbnails;

namespace Dranefen.GUI
{
	public sealed class CheckedPictureBox : UserControl
	{
		#region Initialisation

		public CheckedPictureBox()
		{
			InitializeComponent();
			// InitializeComponent hard-codes LightGray for the panel, so the border is reapplied
			// from the field to keep panel and field in step.
			panelImageBorder.BackColor = imageBorderColor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// ReSharper disable DoNotCallOverridableMethodsInConstructor
			panelImageBorder = new Panel();
			imageBox = new System.Windows.Forms.PictureBox();
			checkBoxImageName = new CheckBox();
			panelImageBorder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(imageBox)).BeginInit();
			SuspendLayout();
			// 
			// panelImageBorder
			// 
			panelImageBorder.Anchor = (AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left) | AnchorStyles.Bottom;
			panelImageBorder.BackColor = Color.LightGray;
			panelImageBorder.Controls.Add(imageBox);
			panelImageBorder.Location = new Point(0, 0);
			panelImageBorder.Name = "panelImageBorder";
			panelImageBorder.Size = new Size(150, 130);
			panelImageBorder.TabIndex = 2;
			// 
			// imageBox
			// 
			imageBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left) | AnchorStyles.Bottom;
			imageBox.Location = new Point(1, 1);
			imageBox.Name = "imageBox";
			imageBox.Size = new Size(148, 128);
			imageBox.TabIndex = 0;
			imageBox.TabStop = false;
			imageBox.MouseLeave += new EventHandler(pictureBox_MouseLeave);
			imageBox.Click += delegate
			                  	{
			                  		checkBoxImageName.Checked = !checkBoxImageName.Checked;
			                  		Focus();
			                  	};
			imageBox.MouseEnter += new EventHandler(pictureBox_MouseEnter);
			// 
			// checkBoxImageName
			// 
			checkBoxImageName.Anchor = (AnchorStyles.Right | AnchorStyles.Left) | AnchorStyles.Bottom;
			checkBoxImageName.Checked = false;
			checkBoxImageName.CheckState = CheckState.Unchecked;
			checkBoxImageName.Location = new Point(6, 131);
			checkBoxImageName.Name = "checkBoxImageName";
			checkBoxImageName.Pushed = false;
			checkBoxImageName.Size = new Size(141, 17);
			checkBoxImageName.SkinPath = @"Buttons\CheckBox\";
			checkBoxImageName.TabIndex = 1;
			checkBoxImageName.TextAlign = ContentAlignment.MiddleLeft;
			checkBoxImageName.ThreeState = false;
			checkBoxImageName.MouseLeave += new EventHandler(pictureBox_MouseLeave);
			checkBoxImageName.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e)
			                                    	{
			                                    		if (Parent != null)
			                                    		{
			                                    			Control c;
			                                    			switch (e.KeyCode)
			                                    			{
			                                    				case Keys.Up:
			                                    					break;

			                                    				case Keys.Right:
			                                    					c = Parent.GetNextControl(this, true);
			                                    					if (c != null)
			                                    					{
			                                    						c.Focus();
			                                    					}
			                                    					break;

			                                    				case Keys.Left:
			                                    					c = Parent.GetNextControl(this, false);
			                                    					if (c != null)
			                                    					{
			                                    						c.Focus();
			                                    					}
			                                    					break;
			                                    			}
			                                    		}
			                                    	};
			checkBoxImageName.CheckedChanged += new CheckBox.CheckedChangedHandler(checkBoxImageName_CheckedChanged);
			checkBoxImageName.MouseEnter += new EventHandler(pictureBox_MouseEnter);
			// 
			// CheckedPictureBox
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(checkBoxImageName);
			Controls.Add(panelImageBorder);
			Name = "CheckedPictureBox";
			MouseLeave += new EventHandler(pictureBox_MouseLeave);
			Leave += delegate
			         	{
			         		panelImageBorder.BackColor = imageBorderColor;
			         	};
			Enter += delegate
			         	{
			         		panelImageBorder.BackColor = activeImageBorderColor;
			         		checkBoxImageName.Focus();
			         	};
			MouseEnter += new EventHandler(pictureBox_MouseEnter);
			panelImageBorder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(imageBox)).EndInit();
			ResumeLayout(false);
			PerformLayout();
			// ReSharper restore DoNotCallOverridableMethodsInConstructor
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether this image is selected
		/// Works the same way as CheckBox.Checked
		/// </summary>
		public bool Selected
		{
			get { return checkBoxImageName.Checked; }
			// The CheckBox.Checked setter always raises CheckedChanged, so assigning Selected
			// fires SelectionChanged even when the value is unchanged.
			set { checkBoxImageName.Checked = value; }
		}

		/// <summary>
		/// Gets or sets the image that is shown.
		/// </summary>
		public Image Image
		{
			get { return imageBox.Image; }
			set
			{
				// The thumbnail is built from the picture box's size and WrapMode at the moment of
				// assignment, and the getter returns that thumbnail, not the source image.
				imageBox.Image = ThumbnailCreator.FromImage(value, new ThumbnailAttributes(imageBox.Size, WrapMode));
				OnImageChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the ImageBorderColor.
		/// </summary>
		public Color ImageBorderColor
		{
			get { return imageBorderColor; }
			set
            {
                imageBorderColor = value;
                // While selected, the new color is only stored; it shows once a Leave or
                // MouseLeave handler writes imageBorderColor to the panel.
                if (!Selected)
                {
                    panelImageBorder.BackColor = ImageBorderColor;
                }
            }
		}

        /// <summary>
        /// Gets or sets the HoverImageBorderColor.
        /// </summary>
        public Color HoverImageBorderColor
        {
            get { return hoverImageBorderColor; }
            set { hoverImageBorderColor = value; }
        }

        /// <summary>
        /// Gets or sets the ActiveImageBorderColor.
        /// </summary>
        public Color ActiveImageBorderColor
        {
            get { return activeImageBorderColor; }
            set { activeImageBorderColor = value; }
        }

		/// <summary>
		/// The way the image is aligned in its container
		/// </summary>
		public ThumbnailFitTypes WrapMode
		{
			get { return wrapMode; }
			set
			{
				if (wrapMode != value)
				{
					// Only Image assignments made after this change use the new mode; the
					// thumbnail already shown is not rebuilt.
					wrapMode = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the image that is shown.
		/// Will be displayed below the image with an optional checkbox that indicates whether it is selected or not.
		/// </summary>
		public string ImageName
		{
			get { return checkBoxImageName.Text; }
			set { checkBoxImageName.Text = value; }
		}

		#endregion

		#region Data

		private IContainer components;
		private CheckBox checkBoxImageName;
		private Panel panelImageBorder;
		private System.Windows.Forms.PictureBox imageBox;
		private ThumbnailFitTypes wrapMode = ThumbnailFitTypes.ClipCenter;
		private Color imageBorderColor = Color.LightGray;
		private Color hoverImageBorderColor = SystemColors.Highlight;
		private Color activeImageBorderColor = Color.Black;


		#endregion

		#region Methods

		private void pictureBox_MouseEnter(object sender, EventArgs e)
		{
			panelImageBorder.BackColor = hoverImageBorderColor;
		}

		private void pictureBox_MouseLeave(object sender, EventArgs e)
		{
			// A focused checkbox means this control is the active one, so when the mouse leaves,
			// the border returns to the active color instead of the plain one.
			if (checkBoxImageName.Focused)
			{
				panelImageBorder.BackColor = activeImageBorderColor;
			}
			else
			{
				panelImageBorder.BackColor = imageBorderColor;
			}
		}

		private void checkBoxImageName_CheckedChanged(object sender, EventArgs e)
		{
			OnSelectionChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Special

		public event EventHandler SelectionChanged;

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, e);
			}
		}

		public event EventHandler ImageChanged;

		private void OnImageChanged(object sender, EventArgs e)
		{
			if (ImageChanged != null)
			{
				ImageChanged(this, e);
			}
		}

		#endregion
	}
}
