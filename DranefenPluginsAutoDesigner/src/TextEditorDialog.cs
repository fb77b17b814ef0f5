/*
 * A modal dialog that edits a copy of a TextEditorControl's text, font, colour and direction in a
 * larger embedded editor. The OK and Cancel buttons close it through their DialogResult values,
 * and the caller reads the edited values back through the read-only properties.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.Plugins.AutoDesigner
{
	public class TextEditorDialog : SkinnedForm
	{
        private System.ComponentModel.IContainer components = null;

        private Dranefen.GUI.Button mOKBtn;
        private Dranefen.GUI.Button mCancelBtn;
        private TextEditorControl mTextEditor;

		/// <summary>
		/// Opens with the text, font, colour and direction of the given editor; they go back to it
		/// only when the caller copies them after OK.
		/// </summary>
		public TextEditorDialog(TextEditorControl source)
		{
			InitializeComponent();
			mTextEditor.Text = source.Text;
			mTextEditor.SelectedFont = source.SelectedFont;
			mTextEditor.SelectedFontColor = source.SelectedFontColor;
			// These assignments replace the null font and black colour the designer setup gave the
			// embedded editor; the shadow flag is not copied.
			mTextEditor.TextRightToLeft = source.TextRightToLeft;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region Windows Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mOKBtn = new Dranefen.GUI.Button();
            this.mCancelBtn = new Dranefen.GUI.Button();
            this.mTextEditor = new Dranefen.Plugins.AutoDesigner.TextEditorControl();
            this.ContainerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.mCancelBtn);
            this.ContainerPanel.Controls.Add(this.mOKBtn);
            this.ContainerPanel.Controls.Add(this.mTextEditor);
            this.ContainerPanel.Size = new System.Drawing.Size(479, 302);
            // 
            // mOKBtn
            // 
            this.mOKBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOKBtn.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.mOKBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOKBtn.Image = null;
            this.mOKBtn.Location = new System.Drawing.Point(395, 276);
            this.mOKBtn.Name = "mOKBtn";
            this.mOKBtn.Size = new System.Drawing.Size(80, 22);
            this.mOKBtn.SkinPath = Dranefen.GUI.Locations.ButtonSkinPath;
            this.mOKBtn.TabIndex = 1;
            this.mOKBtn.Text = "OK";
            this.mOKBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mCancelBtn
            // 
            this.mCancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancelBtn.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.mCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancelBtn.Image = null;
            this.mCancelBtn.Location = new System.Drawing.Point(313, 276);
            this.mCancelBtn.Name = "mCancelBtn";
            this.mCancelBtn.Size = new System.Drawing.Size(80, 22);
            this.mCancelBtn.SkinPath = Dranefen.GUI.Locations.ButtonSkinPath;
            this.mCancelBtn.TabIndex = 2;
            this.mCancelBtn.Text = "Cancel";
            this.mCancelBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mTextEditor
            // 
            this.mTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mTextEditor.Location = new System.Drawing.Point(0, 0);
            this.mTextEditor.Name = "mTextEditor";
            this.mTextEditor.SelectedFont = null;
            this.mTextEditor.SelectedFontColor = System.Drawing.Color.Black;
            this.mTextEditor.Size = new System.Drawing.Size(479, 276);
            this.mTextEditor.TabIndex = 0;
            this.mTextEditor.TextRightToLeft = false;
            // 
            // TextEditorDialog
            // 
            this.ClientSize = new System.Drawing.Size(489, 334);
            this.Name = "TextEditorDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text Edit Dialog";
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The properties report the embedded editor as it is when read, whether the user pressed
		/// OK or Cancel, so the caller must check the dialog result first.
		/// </summary>
		public string ItemText
		{
			get
			{
				return mTextEditor.Text;
			}
		}
        public Font SelectedFont
        {
            get
            {
                return mTextEditor.SelectedFont;
            }
        }
        public Color SelectedFontColor
        {
            get
            {
                return mTextEditor.SelectedFontColor;
            }
        }
        public bool TextRightToLeft
        {
            get
            {
                return mTextEditor.TextRightToLeft;
            }
        }
	}
}
