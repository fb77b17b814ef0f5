/*
 * Lets the user pick a font family, a size, bold, italic and underline, and a color, and reports
 * each change through SelectedFontChanged and SelectedFontColorChanged. Each edit to the font
 * controls goes through applyNewStyles, which builds a new Font and assigns it to SelectedFont.
 * That setter stores mFont, pushes the font back into the combo boxes and buttons through
 * syncCtlsToFont, then raises the event. The color follows its own path: an accepted dialog color
 * goes into SelectedFontColor, which repaints the swatch panel and raises its event. The family
 * list is built at construction, and its autocomplete collection is shared by all instances.
 */
#region "Using" 

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI.Dialogs;

#endregion

namespace Dranefen.GUI.UserControls
{
    /// <summary>
    /// Provides a control that allows selecting a font and color.
    /// </summary>
    public sealed partial class FontSelector : UserControl
    {
        #region "Constructors"

        /// <summary>
        /// Initializes a new FontSelector instance.
        /// </summary>
        public FontSelector()
        {
            InitializeComponent();
            // This fills cmboFamilies, so it must run after InitializeComponent has created that
            // combo box.
            refreshFontFamilies();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // components may be null, so it is disposed only when present and only on an explicit
            // dispose.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region "Component Designer generated code"

        private System.ComponentModel.IContainer components;
        ComboBox cmboFamilies;
        ComboBox cmboSizes;
        Button btnBold;
        Button btnItalic;
        Button btnUnderline;
        Panel colorPanel;
        System.Windows.Forms.Panel colorPanelBase;
        Dranefen.GUI.Components.ToolTip tip;
        private System.Windows.Forms.PictureBox arrowBox; 
        
        /// <summary>
        /// cmboFamilies uses a CustomSource for autocomplete, and refreshFontFamilies assigns that
        /// source after this method returns.
        /// </summary>
        private void InitializeComponent() {
            this.cmboFamilies = new System.Windows.Forms.ComboBox();
            this.cmboSizes = new System.Windows.Forms.ComboBox();
            this.btnUnderline = new Button();
            this.btnItalic = new Button();
            this.btnBold = new Button();
            this.colorPanel = new Panel();
            this.arrowBox = new System.Windows.Forms.PictureBox();
            this.colorPanelBase = new System.Windows.Forms.Panel();
            this.tip = new Dranefen.GUI.Components.ToolTip();
            this.colorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.arrowBox)).BeginInit();
            this.SuspendLayout();
            // 
            // cmboFamilies
            // 
            this.cmboFamilies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboFamilies.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmboFamilies.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.cmboFamilies.DropDownWidth = 300;
            this.cmboFamilies.FormattingEnabled = true;
            this.cmboFamilies.Location = new System.Drawing.Point(2, 3);
            this.cmboFamilies.Name = "cmboFamilies";
            this.cmboFamilies.Size = new System.Drawing.Size(96, 21);
            this.cmboFamilies.TabIndex = 0;
            this.tip.SetToolTip(this.cmboFamilies, "Select a font");
            this.cmboFamilies.SelectedIndexChanged += new System.EventHandler(this.cmboFamilies_SelectedIndexChanged);
            // 
            // cmboSizes
            // 
            this.cmboSizes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboSizes.FormattingEnabled = true;
            this.cmboSizes.Items.AddRange(new object[] {
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17"});
            this.cmboSizes.Location = new System.Drawing.Point(198, 3);
            this.cmboSizes.Name = "cmboSizes";
            this.cmboSizes.Size = new System.Drawing.Size(40, 21);
            this.cmboSizes.TabIndex = 26;
            this.tip.SetToolTip(this.cmboSizes, "");
            this.cmboSizes.Validating += new System.ComponentModel.CancelEventHandler(this.cmboSizes_Validating);
            this.cmboSizes.Validated += new System.EventHandler(this.cmboSizes_Validated);
            // 
            // btnUnderline
            // 
            this.btnUnderline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUnderline.EnablePushState = true;
            this.btnUnderline.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUnderline.Image = null;
            this.btnUnderline.Location = new System.Drawing.Point(149, 2);
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Size = new System.Drawing.Size(23, 22);
            this.btnUnderline.SkinPath = "FontSelector/";
            this.btnUnderline.TabIndex = 4;
            this.btnUnderline.Text = "U";
            this.btnUnderline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tip.SetToolTip(this.btnUnderline, "Underline");
            this.btnUnderline.Click += new System.EventHandler(this.btnAnyStyle_Click);
            // 
            // btnItalic
            // 
            this.btnItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnItalic.EnablePushState = true;
            this.btnItalic.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnItalic.Image = null;
            this.btnItalic.Location = new System.Drawing.Point(123, 2);
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Size = new System.Drawing.Size(24, 22);
            this.btnItalic.SkinPath = "FontSelector/";
            this.btnItalic.TabIndex = 2;
            this.btnItalic.Text = "I";
            this.btnItalic.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tip.SetToolTip(this.btnItalic, "Italic");
            this.btnItalic.Click += new System.EventHandler(this.btnAnyStyle_Click);
            // 
            // btnBold
            // 
            this.btnBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBold.EnablePushState = true;
            this.btnBold.Image = null;
            this.btnBold.Location = new System.Drawing.Point(97, 2);
            this.btnBold.Name = "btnBold";
            this.btnBold.Size = new System.Drawing.Size(24, 22);
            this.btnBold.SkinPath = "FontSelector/";
            this.btnBold.TabIndex = 1;
            this.btnBold.Text = "B";
            this.btnBold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tip.SetToolTip(this.btnBold, "Bold");
            this.btnBold.Click += new System.EventHandler(this.btnAnyStyle_Click);
            // 
            // colorPanel
            // 
            this.colorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.colorPanel.BaseColor = System.Drawing.Color.White;
            this.colorPanel.BaseColorType = SkinType.Custom;
            this.colorPanel.Controls.Add(this.arrowBox);
            this.colorPanel.Controls.Add(this.colorPanelBase);
            this.colorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorPanel.Location = new System.Drawing.Point(171, -1);
            this.colorPanel.Name = "colorPanel";
            this.colorPanel.Size = new System.Drawing.Size(28, 28);
            this.colorPanel.TabIndex = 25;
            this.colorPanel.TabStop = false;
            this.colorPanel.Text = "Click to choose a color";
            this.colorPanel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tip.SetToolTip(this.colorPanel, "");
            this.colorPanel.Click += new EventHandler(delegate(object sender, EventArgs e) { userChoosesColor(); });
            // 
            // arrowBox
            // 
            this.arrowBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.arrowBox.Image = ((System.Drawing.Image)(GUI.Resources.downtri()));
            this.arrowBox.Location = new System.Drawing.Point(4, 2);
            this.arrowBox.Name = "arrowBox";
            this.arrowBox.Size = new System.Drawing.Size(10, 9);
            this.arrowBox.TabIndex = 1;
            this.arrowBox.TabStop = false;
            this.tip.SetToolTip(this.arrowBox, "");
            this.arrowBox.Click += new EventHandler(delegate(object sender, EventArgs e) { userChoosesColor(); });
            // 
            // colorPanelBase
            // 
            this.colorPanelBase.BackColor = System.Drawing.Color.White;
            this.colorPanelBase.Cursor = System.Windows.Forms.Cursors.Hand;
            this.colorPanelBase.Location = new System.Drawing.Point(2, 12);
            this.colorPanelBase.Name = "colorPanelBase";
            this.colorPanelBase.Size = new System.Drawing.Size(14, 5);
            this.colorPanelBase.TabIndex = 0;
            this.tip.SetToolTip(this.colorPanelBase, "Click to choose a color");
            this.colorPanelBase.Click += new System.EventHandler(this.colorPanelBase_Click);
            // 
            // FontSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmboSizes);
            this.Controls.Add(this.btnUnderline);
            this.Controls.Add(this.btnItalic);
            this.Controls.Add(this.btnBold);
            this.Controls.Add(this.cmboFamilies);
            this.Controls.Add(this.colorPanel);
            this.Name = "FontSelector";
            this.Size = new System.Drawing.Size(241, 27);
            this.tip.SetToolTip(this, "");
            this.colorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.arrowBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    
        #endregion

        /// <summary>
        /// Each style button is enabled only if the family supports that style, and is pushed to
        /// match the font. Before any font is set, the controls are left as they are.
        /// </summary>
        private void syncCtlsToFont()
        {
            if (mFont == null)
                return;

            btnBold.Enabled = mFont.FontFamily.IsStyleAvailable(FontStyle.Bold);
            btnItalic.Enabled = mFont.FontFamily.IsStyleAvailable(FontStyle.Italic);
            btnUnderline.Enabled = mFont.FontFamily.IsStyleAvailable(FontStyle.Underline);

            btnBold.Pushed = mFont.Bold;
            btnItalic.Pushed = mFont.Italic;
            btnUnderline.Pushed = mFont.Underline;
               
            // The size is shown through a decimal conversion, so a 12-point font gives the text
            // "12", which float.Parse later reads back.
            cmboSizes.Text = (decimal)mFont.Size + "";
            cmboFamilies.Text = mFont.Name;
        }

        /// <summary>
        /// Gets the first style that is available for the selected font's family.
        /// </summary>
        /// <returns>FontStyle.</returns>
        private FontStyle chooseStyleToShow()
        {
            return chooseStyleToShowForThisFontFamily(mFont.FontFamily);
        }

        /// <summary>
        /// Returns the first supported style in the order Regular, Bold, Italic, Strikeout,
        /// Underline. A family that supports none of them throws, and the exception passes up
        /// through applyNewStyles and getNewFontStyle.
        /// </summary>
        private FontStyle chooseStyleToShowForThisFontFamily(FontFamily mFontFamily)
        {
            if (mFontFamily.IsStyleAvailable(FontStyle.Regular))
                return FontStyle.Regular;
            
            if (mFontFamily.IsStyleAvailable(FontStyle.Bold))
                return FontStyle.Bold;

            if (mFontFamily.IsStyleAvailable(FontStyle.Italic))
                return FontStyle.Italic;

            if (mFontFamily.IsStyleAvailable(FontStyle.Strikeout))
                return FontStyle.Strikeout;

            if (mFontFamily.IsStyleAvailable(FontStyle.Underline))
                return FontStyle.Underline;

            throw new Exception("No Supoported Font!!!");
        }


        /// <summary>
        /// Interpretes the toolbar button "button pressed" states as a font style value.
        /// </summary>
        /// <returns>FontStyle.</returns>
        private FontStyle getNewFontStyle()
        {
            // The result starts from the family's default style. Regular is zero, so OR-ing Italic
            // or Underline onto it gives just those flags.
            FontStyle result = chooseStyleToShow();

            // Bold replaces the base style instead of being OR-ed onto it. For example, Bold and
            // Underline pushed gives Bold|Underline whatever the base style was.
            if (btnBold.Pushed)
                result = FontStyle.Bold;

            if (btnItalic.Pushed)
                result |= FontStyle.Italic;

            if (btnUnderline.Pushed)
                result |= FontStyle.Underline;

            return result;
        }

        /// <summary>
        /// Static, so every FontSelector in the process shares one autocomplete list.
        /// </summary>
        static AutoCompleteStringCollection families;

        /// <summary>
        /// Maintains the list of known font families.
        /// </summary>
        /// <remarks>
        /// The first time this method is ever called, it creates a shared
        /// AutoCompleteStringCollection that all future instances of this
        /// control will share.
        /// </remarks>
        private void refreshFontFamilies()
        {
            // Only the first call fills the shared collection. Later instances reuse it but still
            // fill their own combo items.
            bool ifamilies = families != null;
            if (!ifamilies)
                families = new AutoCompleteStringCollection();

            cmboFamilies.Items.Clear();
            foreach (FontFamily eachFa in FontFamily.Families)
            {
                // Each item wraps its FontFamily so the selection can return it, and its ToString
                // supplies the name that is displayed.
                cmboFamilies.Items.Add(new cFontnames(eachFa));
                if (!ifamilies)
                    families.Add(eachFa.Name);
            }

            cmboFamilies.AutoCompleteCustomSource = families;
        }

        /// <summary>
        /// Applies the given family, size and style, falling back to an available style of the family.
        /// </summary>
        private void applyNewStyles(FontFamily mFamily, float size, FontStyle style)
        {
            // If the requested combination is not supported, the whole style is replaced by the
            // family's first available style, and the user's flags are dropped. For example,
            // Italic on a bold-only family becomes Bold.
            if (!mFamily.IsStyleAvailable(style))
                style = chooseStyleToShowForThisFontFamily(mFamily);

            // The font is assigned through SelectedFont so the controls resync and the change
            // event fires.
            applyNewFont(new Font(mFamily, size, style));
        }

        private void applyNewFont(Font font)
        {
            SelectedFont = font;
        }

        
        private sealed partial class cFontnames
        {
            private FontFamily mFontFamily;

            public FontFamily FontFamily
            {
                get { return mFontFamily; }
            }

            private void setFontFamily(FontFamily value)
            {
                this.mFontFamily = value;
            }

            public override string ToString()
            {
                return this.FontFamily.Name;
            }

        }


        #endregion

        #region "Properties"

        /// <summary>
        /// Gets or sets a value indicating the selected color.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        public Color SelectedFontColor
        {
            get { return inSelectedFontColor; }
            set
            {
                // Assigning the current color again is ignored, so it raises no event.
                if (inSelectedFontColor != value)
                {
                    inSelectedFontColor = value;
                    // The swatch doubles as the stored color source: userChoosesColor seeds the
                    // dialog from it.
                    colorPanelBase.BackColor = value;
                    onNewFontColorSelected();
                }
            }
        }
        private Color inSelectedFontColor = Color.Black;

        /// <summary>
        /// Gets or sets the selected font.
        /// </summary>
        [DefaultValue(null)]
        public Font SelectedFont
        {
            get { return mFont; }
            set
            {
                if (this.mFont != value)
                {
                    this.mFont = value;
                    // Controls are resynced before the event is raised, so handlers see controls
                    // that match the new font.
                    syncCtlsToFont();
                    onNewFontSelected();
                }
            }
        }
        private Font mFont;

        /// <summary>
        /// Fires when the selected font is changed.
        /// </summary>
        public event EventHandler SelectedFontChanged;

        /// <summary>
        /// Fires when the selected font color is changed.
        /// </summary>
        public event EventHandler SelectedFontColorChanged;

        #endregion

        private void onNewFontSelected()
        {
            if (this.SelectedFontChanged != null)
                SelectedFontChanged(this, EventArgs.Empty);
        }

        private void onNewFontColorSelected()
        {
            if (this.SelectedFontColorChanged != null)
                SelectedFontColorChanged(this, EventArgs.Empty);
        }

        #region "Event handlers"

        private void cmboFamilies_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            FontFamily mFamily = ((cFontnames)cmboFamilies.SelectedItem ).FontFamily;
            // Before any font has been chosen, the control's own Font supplies the size and the
            // style.
            Font current = mFont ?? this.Font;
            applyNewStyles(mFamily, (float)current.Size, current.Style);
        }

        //analyze the button states
        private void btnAnyStyle_Click(object sender, System.EventArgs e)
        {
            // The style buttons do nothing until a font exists, because the family is taken from
            // mFont.
            if (mFont == null)
                return;
            FontFamily mFamily = mFont.FontFamily;
            // The size is read from the box text. The Validating handler is what rejects unusable
            // text there.
            applyNewStyles(mFamily, float.Parse(cmboSizes.Text), getNewFontStyle());
        }

        private void colorPanelBase_Click(object sender, System.EventArgs e)
        {
            userChoosesColor();
        }

        /// <summary>
        /// Shows the Color Dialog.
        /// </summary>
        private void userChoosesColor()
        {
            Dranefen.GUI.Dialogs.ColorDialog dialog = new Dranefen.GUI.Dialogs.ColorDialog();
            // The dialog starts at the swatch color, which mirrors SelectedFontColor once that has
            // been set.
            dialog.Color = colorPanelBase.BackColor;
            dialog.UseGlobalCustomColors();
            DialogResult result = dialog.ShowDialog();
            // Cancelling the dialog leaves the color unchanged and raises no event.
            if (result == DialogResult.OK)
                this.SelectedFontColor = dialog.Color;
            dialog.Dispose();
        }

        private void cmboSizes_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            float val;
            // TryParse sets val to 0 when parsing fails, so the single check below rejects both
            // unparsable text and sizes that are zero or less.
            bool ispos = float.TryParse(cmboSizes.Text, out val);
            if (val <= 0)
            {
                MsgBox.Show("This is not a valid number. Please enter a valid number greater than zero.", "Invalid number", MessageBoxButtons.OK, MessageBoxIcon.Warning, this);
                // Cancelling keeps focus in the box, so Validated, and with it the font update,
                // runs only for accepted sizes.
                e.Cancel = true;
            }
        }

        private void cmboSizes_Validated(object sender, EventArgs e)
        {
            if (mFont == null)
                return;
            FontFamily mFamily = mFont.FontFamily;
            // Only the size changes; the family and the current style are kept.
            applyNewStyles(mFamily, float.Parse(cmboSizes.Text), mFont.Style);
        }

        #endregion

    }
}
