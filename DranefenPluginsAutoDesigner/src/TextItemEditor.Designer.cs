using Dranefen.GUI;
namespace Dranefen.Plugins.AutoDesigner
{
    partial class TextItemEditor
    {
        private System.ComponentModel.IContainer container = null;

        #region Component Designer generated code

        /// <summary>
        /// Initialize component.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cLineTop = new Dranefen.GUI.RadioButton();
            this.cLineBottom = new Dranefen.GUI.RadioButton();
            this.cLineLeft = new Dranefen.GUI.RadioButton();
            this.cLineTopRight = new Dranefen.GUI.RadioButton();
            this.cLineCenter = new Dranefen.GUI.RadioButton();
            this.cLineRightBottom = new Dranefen.GUI.RadioButton();
            this.cLineBottomRight = new Dranefen.GUI.RadioButton();
            this.cLineRight = new Dranefen.GUI.RadioButton();
            this.cRightTop = new Dranefen.GUI.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.textEditorControl = new Dranefen.Plugins.AutoDesigner.TextEditorControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.panel1.Controls.Add(this.cLineTop);
            this.panel1.Controls.Add(this.cLineBottom);
            this.panel1.Controls.Add(this.cLineLeft);
            this.panel1.Controls.Add(this.cLineTopRight);
            this.panel1.Controls.Add(this.cLineCenter);
            this.panel1.Controls.Add(this.cLineRightBottom);
            this.panel1.Controls.Add(this.cLineBottomRight);
            this.panel1.Controls.Add(this.cLineRight);
            this.panel1.Controls.Add(this.cRightTop);
            this.panel1.Location = new System.Drawing.Point(271, 47);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(60, 60);
            this.panel1.TabIndex = 4;
            // 
            // cLineTop
            // 
            this.cLineTop.Checked = false;
            this.cLineTop.Location = new System.Drawing.Point(3, 3);
            this.cLineTop.Name = "cLineTop";
            this.cLineTop.Pushed = false;
            this.cLineTop.Size = new System.Drawing.Size(18, 16);
            this.cLineTop.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineTop.TabIndex = 0;
            this.cLineTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineBottom
            // 
            this.cLineBottom.Checked = false;
            this.cLineBottom.Location = new System.Drawing.Point(23, 43);
            this.cLineBottom.Name = "cLineBottom";
            this.cLineBottom.Pushed = false;
            this.cLineBottom.Size = new System.Drawing.Size(18, 16);
            this.cLineBottom.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineBottom.TabIndex = 7;
            this.cLineBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineLeft
            // 
            this.cLineLeft.Checked = false;
            this.cLineLeft.Location = new System.Drawing.Point(3, 23);
            this.cLineLeft.Name = "cLineLeft";
            this.cLineLeft.Pushed = false;
            this.cLineLeft.Size = new System.Drawing.Size(18, 16);
            this.cLineLeft.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineLeft.TabIndex = 3;
            this.cLineLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineTopRight
            // 
            this.cLineTopRight.Checked = false;
            this.cLineTopRight.Location = new System.Drawing.Point(43, 3);
            this.cLineTopRight.Name = "cLineTopRight";
            this.cLineTopRight.Pushed = false;
            this.cLineTopRight.Size = new System.Drawing.Size(18, 16);
            this.cLineTopRight.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineTopRight.TabIndex = 2;
            this.cLineTopRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineCenter
            // 
            this.cLineCenter.Checked = true;
            this.cLineCenter.Location = new System.Drawing.Point(23, 23);
            this.cLineCenter.Name = "cLineCenter";
            this.cLineCenter.Pushed = false;
            this.cLineCenter.Size = new System.Drawing.Size(18, 16);
            this.cLineCenter.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineCenter.TabIndex = 4;
            this.cLineCenter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cLineCenter.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineTop.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineBottom.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineLeft.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineTopRight.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineRightBottom.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineBottomRight.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cLineRight.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            this.cRightTop.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OnAlignmentChanged);
            // 
            // cLineRightBottom
            // 
            this.cLineRightBottom.Checked = false;
            this.cLineRightBottom.Location = new System.Drawing.Point(3, 43);
            this.cLineRightBottom.Name = "cLineRightBottom";
            this.cLineRightBottom.Pushed = false;
            this.cLineRightBottom.Size = new System.Drawing.Size(18, 16);
            this.cLineRightBottom.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineRightBottom.TabIndex = 6;
            this.cLineRightBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineBottomRight
            // 
            this.cLineBottomRight.Checked = false;
            this.cLineBottomRight.Location = new System.Drawing.Point(43, 23);
            this.cLineBottomRight.Name = "cLineBottomRight";
            this.cLineBottomRight.Pushed = false;
            this.cLineBottomRight.Size = new System.Drawing.Size(18, 16);
            this.cLineBottomRight.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineBottomRight.TabIndex = 5;
            this.cLineBottomRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cLineRight
            // 
            this.cLineRight.Checked = false;
            this.cLineRight.Location = new System.Drawing.Point(23, 3);
            this.cLineRight.Name = "cLineRight";
            this.cLineRight.Pushed = false;
            this.cLineRight.Size = new System.Drawing.Size(18, 16);
            this.cLineRight.SkinPath = "/V1/G/ADesigner/2-08";
            this.cLineRight.TabIndex = 1;
            this.cLineRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cRightTop
            // 
            this.cRightTop.Checked = false;
            this.cRightTop.Location = new System.Drawing.Point(43, 43);
            this.cRightTop.Name = "cRightTop";
            this.cRightTop.Pushed = false;
            this.cRightTop.Size = new System.Drawing.Size(18, 16);
            this.cRightTop.SkinPath = "/V1/G/ADesigner/2-08";
            this.cRightTop.TabIndex = 8;
            this.cRightTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(271, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Alignment";
            // 
            // textEditorControl
            // 
            this.textEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditorControl.EnabledShadow = false;
            this.textEditorControl.Location = new System.Drawing.Point(0, 0);
            this.textEditorControl.Name = "textEditorControl";
            this.textEditorControl.SelectedFont = null;
            this.textEditorControl.SelectedFontColor = System.Drawing.Color.Black;
            this.textEditorControl.Size = new System.Drawing.Size(271, 110);
            this.textEditorControl.TabIndex = 0;
            this.textEditorControl.TextRightToLeft = false;
            this.textEditorControl.TextColorChanged += new System.EventHandler(this.OnTextColorChanged);
            this.textEditorControl.TextFontChanged += new System.EventHandler(this.OnTextFontChanged);
            this.textEditorControl.TextBoxChanged += new System.EventHandler(this.OnTextChanged);
            this.textEditorControl.TextRightToLeftChanged += new System.EventHandler(this.OnRTLChanged);
            this.textEditorControl.ShadowChanged += new System.EventHandler(this.OnShadowClicked);
            // 
            // TextItemEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textEditorControl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "TextItemEditor";
            this.Size = new System.Drawing.Size(335, 110);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private RadioButton cLineTop;
        private RadioButton cLineBottom;
        private RadioButton cLineLeft;
        private RadioButton cLineTopRight;
        private RadioButton cLineCenter;
        private RadioButton cLineRightBottom;
        private RadioButton cLineBottomRight;
        private RadioButton cLineRight;
        private RadioButton cRightTop;
        private System.Windows.Forms.Label label1;
        private TextEditorControl textEditorControl;
    }
}
