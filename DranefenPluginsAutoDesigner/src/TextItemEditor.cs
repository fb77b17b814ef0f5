/*
 * Lets the user edit a text layer's settings: text, font, color, right-to-left direction, shadow
 * and a nine-cell alignment grid. LoadItem copies a TextItemConfig into the embedded text editor
 * control and the radio buttons, and GenerateItem reads them back into a new TextItemConfig. The
 * StringFormat in useDefaultFormat carries alignment between the two, converted by
 * StringAlignToRadioButton and RadioButtonToStringAlign, which are inverses of each other. Every
 * control change is forwarded through InitiateSettingChangedEvent, and a font change first
 * recomputes the graphics offset. LoadItem must run before GenerateItem, because the format and
 * offset are only set there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.Plugins.AutoDesigner
{
    /// <summary>
    /// The content editor for the text item.
    /// </summary>
    public partial class TextItemEditor : ItemConfigurationEditor
    {
        /// <summary>
        /// Holds the same StringFormat instance as the loaded config's TextFormat, so the alignment
        /// and flag writes in GenerateItem change that object in place.
        /// </summary>
        private StringFormat useDefaultFormat;
        private TextItemConfig defaultConfig;
        /// <summary>
        /// Both coordinates are derived from the current font size by CalculateGraphicsOffset and
        /// passed unchanged into each generated config.
        /// </summary>
        private Point graphicsOffset;
        /// <summary>
        /// Stays the default Color until LoadItem sets it to DarkGray.
        /// </summary>
        private Color graphicsColor;

        public TextItemEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Apply the stored configuration to the item content editor UI.
        /// </summary>
        /// <param name="fromLayer"></param>
        public override void LoadItem(Layer fromLayer)
        {
            base.LoadItem(fromLayer);
            // The layer's configuration must be a TextItemConfig; any other type leaves config
            // null and the next line throws.
            TextItemConfig config = fromLayer.Configuration as TextItemConfig;

            defaultConfig = config;
            textEditorControl.Text = config.Text;
            textEditorControl.SelectedFont = config.Font;
            textEditorControl.SelectedFontColor = config.Color;
            // Only the DirectionRightToLeft flag is read here; other format flags do not affect
            // the editor.
            textEditorControl.TextRightToLeft = (config.TextFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;

            // Must follow the SelectedFont assignment above, because the offset is computed from
            // textEditorControl.SelectedFont.
            CalculateGraphicsOffset();
            graphicsColor = Color.DarkGray;

            textEditorControl.EnabledShadow = config.Shadowed;
            useDefaultFormat = config.TextFormat;
            // Runs last because it reads both useDefaultFormat and the TextRightToLeft value set
            // above.
            StringAlignToRadioButton();
        }

        /// <summary>
        /// Calculate graphics offset.
        /// </summary>
        private void CalculateGraphicsOffset()
        {
            // Takes 5% of the font size in points, rounds up and enforces a minimum of 1: 8.25pt
            // gives 0.41, so 1; 30pt gives 1.5, so 2.
            int offsetValue = Math.Max((int)Math.Ceiling(textEditorControl.SelectedFont.SizeInPoints * 0.05f), 1);
            graphicsOffset = new Point(offsetValue, offsetValue);
        }

        /// <summary>
        /// Generate and return the configuration from the item content editor UI.
        /// </summary>
        /// <returns></returns>
        public override ItemConfiguration GenerateItem()
        {
            // Radio buttons are converted first so the alignment matches what is currently
            // checked, including a right-to-left toggle made after loading.
            RadioButtonToStringAlign();
            // Assigning FormatFlags replaces all flags, so the format ends up with either
            // DirectionRightToLeft alone or no flags at all.
            if (textEditorControl.TextRightToLeft)
                useDefaultFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
            else
                useDefaultFormat.FormatFlags = 0;
            return new TextItemConfig(
                textEditorControl.Text,
                textEditorControl.SelectedFont,
                textEditorControl.SelectedFontColor,
                new StringFormat(useDefaultFormat),
                textEditorControl.EnabledShadow,
                graphicsOffset,
                graphicsColor);
        }

        /// <summary>
        /// Apply the string aligmnments to radio buttons.
        /// </summary>
        private void StringAlignToRadioButton()
        {
            // Alignment picks the column and LineAlignment picks the row of the 3x3 grid whose
            // cell positions are set in InitializeComponent. Near means the reading start, so in
            // right-to-left mode it selects the right column. Example: Near with Center under RTL
            // checks cLineBottomRight, the middle-right cell. An alignment value not matched here
            // checks nothing.
            switch (useDefaultFormat.Alignment)
            {
                case StringAlignment.Center:
                    switch (useDefaultFormat.LineAlignment)
                    {
                        case StringAlignment.Near:
                            cLineRight.Checked = true;
                            break;
                        case StringAlignment.Center:
                            cLineCenter.Checked = true;
                            break;
                        case StringAlignment.Far:
                            cLineBottom.Checked = true;
                            break;
                    }
                    break;
                case StringAlignment.Near:
                    switch (useDefaultFormat.LineAlignment)
                    {
                        case StringAlignment.Near:
                            if (textEditorControl.TextRightToLeft)
                                cLineTopRight.Checked = true;
                            else
                                cLineTop.Checked = true;
                            break;
                        case StringAlignment.Center:
                            if (textEditorControl.TextRightToLeft)
                                cLineBottomRight.Checked = true;
                            else
                                cLineLeft.Checked = true;
                            break;
                        case StringAlignment.Far:
                            if (textEditorControl.TextRightToLeft)
                                cRightTop.Checked = true;
                            else
                                cLineRightBottom.Checked = true;
                            break;
                    }
                    return;
                case StringAlignment.Far:
                    switch (useDefaultFormat.LineAlignment)
                    {
                        case StringAlignment.Near:
                            if (textEditorControl.TextRightToLeft)
                                cLineTop.Checked = true;
                            else
                                cLineTopRight.Checked = true;
                            break;
                        case StringAlignment.Center:
                            if (textEditorControl.TextRightToLeft)
                                cLineLeft.Checked = true;
                            else
                                cLineBottomRight.Checked = true;
                            break;
                        case StringAlignment.Far:
                            if (textEditorControl.TextRightToLeft)
                                cLineRightBottom.Checked = true;
                            else
                                cRightTop.Checked = true;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Apply the radio buttons to the string alignment setttings.
        /// </summary>
        private void RadioButtonToStringAlign()
        {
            // Left column: Near for left-to-right text and Far for right-to-left, the reverse of
            // the StringAlignToRadioButton mapping. Example: cLineTop under RTL gives Far with
            // Near, and loading that back checks cLineTop again.
            if (cLineTop.Checked || cLineLeft.Checked || cLineRightBottom.Checked)
            {
                if (textEditorControl.TextRightToLeft)
                    useDefaultFormat.Alignment = StringAlignment.Far;
                else
                    useDefaultFormat.Alignment = StringAlignment.Near;
            }
            // Centre column maps to Center whatever the text direction.
            if (cLineRight.Checked || cLineCenter.Checked || cLineBottom.Checked)
            {
                useDefaultFormat.Alignment = StringAlignment.Center;
            }
            // Right column: Far for left-to-right text and Near for right-to-left.
            if (cLineTopRight.Checked || cLineBottomRight.Checked || cRightTop.Checked)
            {
                if (textEditorControl.TextRightToLeft)
                    useDefaultFormat.Alignment = StringAlignment.Near;
                else
                    useDefaultFormat.Alignment = StringAlignment.Far;
            }
            // Row checks are separate from the column checks above; top row maps to LineAlignment
            // Near.
            if (cLineTop.Checked || cLineRight.Checked || cLineTopRight.Checked)
            {
                useDefaultFormat.LineAlignment = StringAlignment.Near;
            }
            if (cLineLeft.Checked || cLineCenter.Checked || cLineBottomRight.Checked)
            {
                useDefaultFormat.LineAlignment = StringAlignment.Center;
            }
            // If no button is checked, both alignments keep their previous values; if several are
            // checked, the later branch wins.
            if (cLineRightBottom.Checked || cLineBottom.Checked || cRightTop.Checked)
            {
                useDefaultFormat.LineAlignment = StringAlignment.Far;
            }
        }

        /// <summary>
        /// Initiate the setting changed event to the container.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSettingChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Open the text editor dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEditTextButton_Click(object sender, EventArgs e)
        {
            TextEditorDialog textEditorDialog = new TextEditorDialog(textEditorControl);
            if (textEditorDialog.ShowDialog() == DialogResult.OK)
            {
                textEditorControl.Text = textEditorDialog.ItemText;
                textEditorControl.SelectedFont = textEditorDialog.SelectedFont;
                textEditorControl.SelectedFontColor = textEditorDialog.SelectedFontColor;
                textEditorControl.TextRightToLeft = textEditorDialog.TextRightToLeft;
                InitiateSettingChangedEvent();
            }
            textEditorDialog.Dispose();
        }

        /// <summary>
        /// Initiate the setting cahnged event when the alignment changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAlignmentChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Initiate the setting cahnged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRTLChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Initiate the setting cahnged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextColorChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Initiate the setting cahnged event and recalculate the graphical offset.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextFontChanged(object sender, EventArgs e)
        {
            // The offset is recomputed before the notification so any listener that calls
            // GenerateItem gets the offset for the new font.
            CalculateGraphicsOffset();
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Initiate the setting cahnged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Initiate the setting cahnged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnShadowClicked(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // container is null unless something assigns it, so the check skips disposal in
                // that case.
                if (container != null)
                    container.Dispose();
            }
            // Base disposal runs for both the disposing and finalizer paths.
            base.Dispose(disposing);
        }
    }
}
