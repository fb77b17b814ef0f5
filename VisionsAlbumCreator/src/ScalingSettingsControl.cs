/*
 * Edits the output size and resampling quality for a template and reports each edit through
 * InitiateSettingChangedEvent from the base control. ApplyTemplateParameters has to run first: it
 * records the template, derives the width-to-height ratio and loads the surface size, which the
 * reset button later restores. ApplyUserParameters loads a saved size and quality, and
 * GetUserParameters reads them back. While the proportions box is checked, an edit to either size
 * box rewrites the other from the ratio. The synchronizingBetweenProportionsAndSize flag makes
 * code-driven writes skip both handlers, so they neither loop nor raise extra events.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.General.Controls;

/// <summary>
/// Sets output width and height, optionally locked to the template's aspect ratio, and the
/// resampling mode.
/// </summary>
public sealed class ScalingSettingsControl : SynchronizedSettingsControl
{
    /// <summary>
    /// Kept so the reset button can reload the template surface size; it is null until
    /// ApplyTemplateParameters runs.
    /// </summary>
    TemplateGlobalParameters parameters;
    /// <summary>
    /// Width divided by height of the template surface; it stays 1 until template parameters are
    /// applied.
    /// </summary>
    float scale = 1;
    /// <summary>
    /// Set while one size box is written in code, so the other box's handler does not push the
    /// change back and loop.
    /// </summary>
    bool synchronizingBetweenProportionsAndSize;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label sizeLabel;
    private System.Windows.Forms.NumericUpDown widthNumericUpDown;
    private System.Windows.Forms.Label timesLabel;
    private System.Windows.Forms.NumericUpDown heightNumericUpDown;
    private System.Windows.Forms.Label interpolationLabel;
    private Dranefen.GUI.CheckBox keepProportionsCheckBox;
    private Dranefen.GUI.RadioButton lowQualityRadioButton;
    private Dranefen.GUI.RadioButton highQualityRadioButton;
    private Dranefen.GUI.RadioButton bestQualityRadioButton;
    private Dranefen.GUI.Components.ToolTip toolTip;
    private Dranefen.GUI.IconButton resetSizeButton;

    public ScalingSettingsControl() : base()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Each ValueChanged handler is attached after the box's starting Value of 1024 or 768 is set,
    /// so building the control raises no change events; proportions start kept and high quality
    /// starts checked.
    /// </summary>
    private void InitializeComponent()
    {
        this.sizeLabel = new System.Windows.Forms.Label();
        this.widthNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.timesLabel = new System.Windows.Forms.Label();
        this.heightNumericUpDown = new System.Windows.Forms.NumericUpDown();
        this.interpolationLabel = new System.Windows.Forms.Label();
        this.keepProportionsCheckBox = new Dranefen.GUI.CheckBox();
        this.lowQualityRadioButton = new Dranefen.GUI.RadioButton();
        this.highQualityRadioButton = new Dranefen.GUI.RadioButton();
        this.bestQualityRadioButton = new Dranefen.GUI.RadioButton();
        this.resetSizeButton = new Dranefen.GUI.IconButton();
        this.toolTip = new Dranefen.GUI.Components.ToolTip();
        ((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.heightNumericUpDown)).BeginInit();
        this.SuspendLayout();
        // 
        // sizeLabel
        // 
        this.sizeLabel.AutoSize = true;
        this.sizeLabel.Location = new System.Drawing.Point(10, 11);
        this.sizeLabel.Name = "sizeLabel";
        this.sizeLabel.Size = new System.Drawing.Size(67, 13);
        this.sizeLabel.TabIndex = 0;
        this.sizeLabel.Text = "";
        this.toolTip.SetToolTip(this.sizeLabel, string.Empty);
        // 
        // widthNumericUpDown
        // 
        this.widthNumericUpDown.Location = new System.Drawing.Point(85, 9);
        this.widthNumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
        this.widthNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.widthNumericUpDown.Name = "widthNumericUpDown";
        this.widthNumericUpDown.Size = new System.Drawing.Size(52, 21);
        this.widthNumericUpDown.TabIndex = 0;
        this.toolTip.SetToolTip(this.widthNumericUpDown, string.Empty);
        this.widthNumericUpDown.Value = new decimal(new int[] { 1024, 0, 0, 0 });
        this.widthNumericUpDown.ValueChanged += new System.EventHandler(this.widthNumericUpDown_ValueChanged);
        // 
        // timesLabel
        // 
        this.timesLabel.AutoSize = true;
        this.timesLabel.Location = new System.Drawing.Point(139, 11);
        this.timesLabel.Name = "timesLabel";
        this.timesLabel.Size = new System.Drawing.Size(13, 13);
        this.timesLabel.TabIndex = 2;
        this.timesLabel.Text = "";
        this.toolTip.SetToolTip(this.timesLabel, string.Empty);
        // 
        // heightNumericUpDown
        // 
        this.heightNumericUpDown.Location = new System.Drawing.Point(154, 9);
        this.heightNumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
        this.heightNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.heightNumericUpDown.Name = "heightNumericUpDown";
        this.heightNumericUpDown.Size = new System.Drawing.Size(52, 21);
        this.heightNumericUpDown.TabIndex = 1;
        this.toolTip.SetToolTip(this.heightNumericUpDown, string.Empty);
        this.heightNumericUpDown.Value = new decimal(new int[] { 768, 0, 0, 0 });
        this.heightNumericUpDown.ValueChanged += new System.EventHandler(this.heightNumericUpDown_ValueChanged);
        // 
        // interpolationLabel
        // 
        this.interpolationLabel.AutoSize = true;
        this.interpolationLabel.Location = new System.Drawing.Point(10, 60);
        this.interpolationLabel.Name = "interpolationLabel";
        this.interpolationLabel.Size = new System.Drawing.Size(69, 26);
        this.interpolationLabel.TabIndex = 0;
        this.interpolationLabel.Text = "";
        this.toolTip.SetToolTip(this.interpolationLabel, string.Empty);
        // 
        // keepProportionsCheckBox
        // 
        this.keepProportionsCheckBox.Checked = true;
        this.keepProportionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this.keepProportionsCheckBox.Location = new System.Drawing.Point(85, 33);
        this.keepProportionsCheckBox.Name = "keepProportionsCheckBox";
        this.keepProportionsCheckBox.Pushed = false;
        this.keepProportionsCheckBox.Size = new System.Drawing.Size(145, 17);
        this.keepProportionsCheckBox.SkinPath = "";
        this.keepProportionsCheckBox.TabIndex = 2;
        this.keepProportionsCheckBox.Text = "";
        this.keepProportionsCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.keepProportionsCheckBox.ThreeState = false;
        this.toolTip.SetToolTip(this.keepProportionsCheckBox, string.Empty);
        // 
        // lowQualityRadioButton
        // 
        this.lowQualityRadioButton.Checked = false;
        this.lowQualityRadioButton.Location = new System.Drawing.Point(85, 59);
        this.lowQualityRadioButton.Name = "lowQualityRadioButton";
        this.lowQualityRadioButton.Pushed = false;
        this.lowQualityRadioButton.Size = new System.Drawing.Size(100, 16);
        this.lowQualityRadioButton.SkinPath = "";
        this.lowQualityRadioButton.TabIndex = 3;
        this.lowQualityRadioButton.Text = "";
        this.lowQualityRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.toolTip.SetToolTip(this.lowQualityRadioButton, string.Empty);
        this.lowQualityRadioButton.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.interpolationRadioButton_CheckedChanged);
        // 
        // highQualityRadioButton
        // 
        this.highQualityRadioButton.Checked = true;
        this.highQualityRadioButton.Location = new System.Drawing.Point(85, 77);
        this.highQualityRadioButton.Name = "highQualityRadioButton";
        this.highQualityRadioButton.Pushed = false;
        this.highQualityRadioButton.Size = new System.Drawing.Size(100, 16);
        this.highQualityRadioButton.SkinPath = "";
        this.highQualityRadioButton.TabIndex = 4;
        this.highQualityRadioButton.Text = "";
        this.highQualityRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.toolTip.SetToolTip(this.highQualityRadioButton, string.Empty);
        this.highQualityRadioButton.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.interpolationRadioButton_CheckedChanged);
        // 
        // bestQualityRadioButton
        // 
        this.bestQualityRadioButton.Checked = false;
        this.bestQualityRadioButton.Location = new System.Drawing.Point(85, 95);
        this.bestQualityRadioButton.Name = "bestQualityRadioButton";
        this.bestQualityRadioButton.Pushed = false;
        this.bestQualityRadioButton.Size = new System.Drawing.Size(100, 16);
        this.bestQualityRadioButton.SkinPath = "";
        this.bestQualityRadioButton.TabIndex = 5;
        this.bestQualityRadioButton.Text = "";
        this.bestQualityRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.toolTip.SetToolTip(this.bestQualityRadioButton, string.Empty);
        this.bestQualityRadioButton.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.interpolationRadioButton_CheckedChanged);
        // 
        // resetSizeButton
        // 
        this.resetSizeButton.BaseColor = System.Drawing.Color.Empty;
        this.resetSizeButton.Image = ResourceImages.GetBitmap12();
        this.resetSizeButton.Location = new System.Drawing.Point(211, 3);
        this.resetSizeButton.Name = "resetSizeButton";
        this.resetSizeButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.resetSizeButton.Size = new System.Drawing.Size(32, 32);
        this.resetSizeButton.SkinPath = "";
        this.resetSizeButton.TabIndex = 6;
        this.resetSizeButton.Text = "";
        this.resetSizeButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.toolTip.SetToolTip(this.resetSizeButton, "");
        this.resetSizeButton.Click += new System.EventHandler(this.resetSizeButton_Click);
        // 
        // ScalingSettingsControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.resetSizeButton);
        this.Controls.Add(this.bestQualityRadioButton);
        this.Controls.Add(this.highQualityRadioButton);
        this.Controls.Add(this.lowQualityRadioButton);
        this.Controls.Add(this.keepProportionsCheckBox);
        this.Controls.Add(this.timesLabel);
        this.Controls.Add(this.heightNumericUpDown);
        this.Controls.Add(this.widthNumericUpDown);
        this.Controls.Add(this.interpolationLabel);
        this.Controls.Add(this.sizeLabel);
        this.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.Name = "ScalingSettingsControl";
        this.Size = new System.Drawing.Size(247, 116);
        this.toolTip.SetToolTip(this, string.Empty);
        this.Load += new System.EventHandler(this.ScalingSettingsControl_Load);
        ((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.heightNumericUpDown)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// The NumericUpDown limits keep both dimensions between 1 and 10000.
    /// </summary>
    public UserParameters GetUserParameters()
    {
        return new UserParameters(new Size((int)widthNumericUpDown.Value, (int)heightNumericUpDown.Value), GetInterpolationMode());
    }

    public void ApplyTemplateParameters(TemplateGlobalParameters templateParameters)
    {
        // The ratio is computed before the size writes below, so when the width handler recomputes
        // the height it already uses the new template's ratio.
        parameters = templateParameters;
        // The cast to float avoids integer division: 1024 by 768 gives about 1.333 rather than 1.
        scale = (float)templateParameters.SurfaceSize.Width / templateParameters.SurfaceSize.Height;
        // These writes go through the change handlers, so each raises a settings-changed event.
        widthNumericUpDown.Value = templateParameters.SurfaceSize.Width;
        // With proportions kept, the width write has just recomputed the height from the ratio,
        // possibly off by one because of truncation; this write then sets the exact surface
        // height. A surface dimension outside 1 to 10000 makes either Value setter throw.
        heightNumericUpDown.Value = templateParameters.SurfaceSize.Height;
    }

    public void ApplyUserParameters(UserParameters userParameters)
    {
        // Both writes bypass the ratio code, so a saved size that does not match the template
        // ratio is kept exactly as saved, and only one change event is raised for the pair.
        synchronizingBetweenProportionsAndSize = true;
        widthNumericUpDown.Value = userParameters.TargetSize.Width;
        heightNumericUpDown.Value = userParameters.TargetSize.Height;
        synchronizingBetweenProportionsAndSize = false;
        InitiateSettingChangedEvent();
        // Checking a radio button here may raise further change events through
        // interpolationRadioButton_CheckedChanged.
        SetInterpolationMode(userParameters.Interpolation);
    }

    /// <summary>
    /// Maps the radio buttons to modes: low gives NearestNeighbor, high gives High and best gives
    /// HighQualityBilinear; Invalid is returned only when none is checked.
    /// </summary>
    private InterpolationMode GetInterpolationMode()
    {
        if (lowQualityRadioButton.Checked)
        {
            return InterpolationMode.NearestNeighbor;
        }
        if (highQualityRadioButton.Checked)
        {
            return InterpolationMode.High;
        }
        if (bestQualityRadioButton.Checked)
        {
            return InterpolationMode.HighQualityBilinear;
        }
        return InterpolationMode.Invalid;
    }

    /// <summary>
    /// Any mode outside the three mapped ones checks the best-quality button.
    /// </summary>
    private void SetInterpolationMode(InterpolationMode interpolationMode)
    {
        switch (interpolationMode)
        {
            case InterpolationMode.High:
                highQualityRadioButton.Checked = true;
                return;
            case InterpolationMode.HighQualityBilinear:
                bestQualityRadioButton.Checked = true;
                return;
            case InterpolationMode.NearestNeighbor:
                lowQualityRadioButton.Checked = true;
                return;
            // This also covers Invalid, so a state read back with no button checked is restored
            // with best quality checked.
            default:
                bestQualityRadioButton.Checked = true;
                return;
        }
    }

    /// <summary>
    /// A user edit of the width raises the change event, and with proportions kept it recomputes
    /// the height as width divided by scale.
    /// </summary>
    private void widthNumericUpDown_ValueChanged(object sender, EventArgs e)
    {
        if (!synchronizingBetweenProportionsAndSize)
        {
            InitiateSettingChangedEvent();
            if (keepProportionsCheckBox.Checked)
            {
                // The flag stops the height handler from recomputing the width in turn: at scale
                // 1.5, width 1001 gives height 667, and 667 times 1.5 would truncate the width
                // back to 1000.
                synchronizingBetweenProportionsAndSize = true;
                // Truncates toward zero: width 1000 with scale 1.333 gives height 750.
                heightNumericUpDown.Value = Math.Max(heightNumericUpDown.Minimum, Math.Min(heightNumericUpDown.Maximum, (int)((int)widthNumericUpDown.Value / scale)));
                synchronizingBetweenProportionsAndSize = false;
            }
        }
    }

    /// <summary>
    /// Mirrors the width handler: with proportions kept, the width is height times scale,
    /// truncated.
    /// </summary>
    private void heightNumericUpDown_ValueChanged(object sender, EventArgs e)
    {
        if (!synchronizingBetweenProportionsAndSize)
        {
            InitiateSettingChangedEvent();
            if (keepProportionsCheckBox.Checked)
            {
                // Same guard in reverse: at scale 1.5, height 667 gives width 1000, and
                // recomputing the height from 1000 would give 666.
                synchronizingBetweenProportionsAndSize = true;
                // A result above 10000 would make the NumericUpDown throw, so it is kept within the
                // box limits; height 9000 with scale 1.333 gives 11999.
                widthNumericUpDown.Value = Math.Max(widthNumericUpDown.Minimum, Math.Min(widthNumericUpDown.Maximum, (int)((int)heightNumericUpDown.Value * scale)));
                synchronizingBetweenProportionsAndSize = false;
            }
        }
    }

    /// <summary>
    /// Shared by all three quality buttons; it reads no state and only signals that the settings
    /// changed.
    /// </summary>
    private void interpolationRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        InitiateSettingChangedEvent();
    }

    private void ScalingSettingsControl_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Restores the template surface size with the handlers suppressed, so the ratio code does not
    /// rewrite either value, and then raises one change event for the whole reset.
    /// </summary>
    private void resetSizeButton_Click(object sender, EventArgs e)
    {
        synchronizingBetweenProportionsAndSize = true;
        // Needs ApplyTemplateParameters to have run first, or parameters is still null.
        widthNumericUpDown.Value = parameters.SurfaceSize.Width;
        heightNumericUpDown.Value = parameters.SurfaceSize.Height;
        synchronizingBetweenProportionsAndSize = false;
        InitiateSettingChangedEvent();
    }
}
