/*
 * Lets the user choose a presentation mode (none, single page or multiple page) with three push
 * buttons and a sizing mode with four radio options, then reports the scaled page size. Changes to
 * a sizing option or to the percent box all lead to one recalculation. That recalculation reads
 * the shared parameters, applies the zoom ratio for the current mode and writes the label text.
 * The parameters must be set, through the full constructor or SetGlobalParameters, before any
 * recalculation runs, because only UpdateCalculatedValues checks them for null. The getters read
 * the state back from whichever option is checked and whichever button is pushed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.PluginsInterface.AutoDesigner;

/// <summary>
/// Lets the user pick how pages are presented and scaled, and shows the resulting page size in
/// pixels and in print units.
/// </summary>
[ToolboxItem(true)]
public sealed class PrintScaleControl : UserControl
{
	private System.ComponentModel.IContainer components;

	private Dranefen.GUI.RadioButton _optSinglePageSize;
	private Dranefen.GUI.RadioButton _optWebSize;
	private Dranefen.GUI.RadioButton _optPrinterSize;
	private Dranefen.GUI.RadioButton _optCustomSize;
	private System.Windows.Forms.Label _sizeInfoLabel;
	private IconButton _singlePresentationButton;
	private IconButton _multiPresentationButton;
	private IconButton _presentationNoneButton;
	private System.Windows.Forms.Label _zoomPercentLabel;
	private System.Windows.Forms.NumericUpDown _customZoomNumericUpDown;
	private TaskPanelGroup _taskPanelGroup;
	private TaskPanel _presentationPanel;
	private TaskPanel _customPanel;
	private TaskPanel _infoPanel;

	/// <summary>
	/// Supplies the surface size in pixels, the print DPI and the web and print ratios. It stays
	/// null after the parameterless constructor until SetGlobalParameters is called.
	/// </summary>
	private TemplateGlobalParameters _parameter;

	public PrintScaleControl()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The parameters are stored before the recalculation, because the recalculation returns early
	/// while they are null.
	/// </summary>
	public PrintScaleControl(TemplateGlobalParameters parameter, bool presentationPageExist, bool multiPageExist, SurfaceScaleMode selectedMode) : this()
	{
		_parameter = parameter;
		UpdateCalculatedValues();
		SetCustomSizeEnabled(presentationPageExist);
		SetScaleSizeEnabled(multiPageExist);
		SetSelectedMode(selectedMode);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
	    this._taskPanelGroup = new Dranefen.GUI.TaskPanelGroup();
		this._presentationPanel = new Dranefen.GUI.TaskPanel();
		this._singlePresentationButton = new Dranefen.GUI.IconButton();
		this._presentationNoneButton = new Dranefen.GUI.IconButton();
		this._multiPresentationButton = new Dranefen.GUI.IconButton();
		this._customPanel = new Dranefen.GUI.TaskPanel();
		this._optSinglePageSize = new Dranefen.GUI.RadioButton();
		this._customZoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
		this._optWebSize = new Dranefen.GUI.RadioButton();
		this._optCustomSize = new Dranefen.GUI.RadioButton();
		this._optPrinterSize = new Dranefen.GUI.RadioButton();
		this._zoomPercentLabel = new System.Windows.Forms.Label();
		this._infoPanel = new Dranefen.GUI.TaskPanel();
		this._sizeInfoLabel = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this._taskPanelGroup)).BeginInit();
        this._taskPanelGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._presentationPanel)).BeginInit();
        this._presentationPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._customPanel)).BeginInit();
        this._customPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._customZoomNumericUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._infoPanel)).BeginInit();
        this._infoPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _taskPanelGroup
        // 
        this._taskPanelGroup.AutoSize = true;
        this._taskPanelGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._taskPanelGroup.Controls.Add(this._presentationPanel);
        this._taskPanelGroup.Controls.Add(this._customPanel);
        this._taskPanelGroup.Controls.Add(this._infoPanel);
        this._taskPanelGroup.Location = new System.Drawing.Point(0, 0);
        this._taskPanelGroup.Name = "_taskPanelGroup";
        this._taskPanelGroup.Size = new System.Drawing.Size(221, 295);
        this._taskPanelGroup.TabIndex = 7;
        // 
        // _presentationPanel
        // 
        this._presentationPanel.Controls.Add(this._singlePresentationButton);
        this._presentationPanel.Controls.Add(this._presentationNoneButton);
        this._presentationPanel.Controls.Add(this._multiPresentationButton);
        this._presentationPanel.EnableStateChange = false;
        this._presentationPanel.Location = new System.Drawing.Point(5, 5);
        this._presentationPanel.MinimumSize = new System.Drawing.Size(51, 34);
        this._presentationPanel.Name = "_presentationPanel";
        this._presentationPanel.Size = new System.Drawing.Size(211, 109);
        this._presentationPanel.State = Dranefen.GUI.TaskPanel.StateTypes.Open;
        this._presentationPanel.TabIndex = 0;
        this._presentationPanel.TabStop = false;
        this._presentationPanel.Text = "Presentation";
        // 
        // _singlePresentationButton
        // 
        this._singlePresentationButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
        this._singlePresentationButton.BaseColor = System.Drawing.Color.Empty;
        this._singlePresentationButton.ButtonsGroupMember = true;
        this._singlePresentationButton.EnablePushState = true;
        this._singlePresentationButton.Image = ResourceImages.GetBitmap31();
        this._singlePresentationButton.ImageAlignment = System.Drawing.StringAlignment.Center;
        this._singlePresentationButton.Location = new System.Drawing.Point(132, 5);
        this._singlePresentationButton.Name = "_singlePresentationButton";
        this._singlePresentationButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this._singlePresentationButton.Size = new System.Drawing.Size(64, 67);
        this._singlePresentationButton.SkinPath = "Skin/Control/TaskPanel/IconButton.sgc";
        this._singlePresentationButton.TabIndex = 2;
        this._singlePresentationButton.Text = "Single Page";
        this._singlePresentationButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        // 
        // _presentationNoneButton
        // 
        this._presentationNoneButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
        this._presentationNoneButton.BaseColor = System.Drawing.Color.Empty;
        this._presentationNoneButton.ButtonsGroupMember = true;
        this._presentationNoneButton.EnablePushState = true;
        this._presentationNoneButton.Image = ResourceImages.GetBitmap30();
        this._presentationNoneButton.ImageAlignment = System.Drawing.StringAlignment.Center;
        this._presentationNoneButton.Location = new System.Drawing.Point(2, 5);
        this._presentationNoneButton.Name = "_presentationNoneButton";
        this._presentationNoneButton.Pushed = true;
        this._presentationNoneButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this._presentationNoneButton.Size = new System.Drawing.Size(64, 67);
        this._presentationNoneButton.SkinPath = "Skin/Control/TaskPanel/IconButton.sgc";
        this._presentationNoneButton.TabIndex = 0;
        this._presentationNoneButton.Text = "None";
        this._presentationNoneButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        // 
        // _multiPresentationButton
        // 
        this._multiPresentationButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
        this._multiPresentationButton.BaseColor = System.Drawing.Color.Empty;
        this._multiPresentationButton.ButtonsGroupMember = true;
        this._multiPresentationButton.EnablePushState = true;
        this._multiPresentationButton.Image = ResourceImages.GetBitmap29();
        this._multiPresentationButton.ImageAlignment = System.Drawing.StringAlignment.Center;
        this._multiPresentationButton.Location = new System.Drawing.Point(67, 5);
        this._multiPresentationButton.Name = "_multiPresentationButton";
        this._multiPresentationButton.Pushed = true;
        this._multiPresentationButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this._multiPresentationButton.Size = new System.Drawing.Size(64, 67);
        this._multiPresentationButton.SkinPath = "Skin/Control/TaskPanel/IconButton.sgc";
        this._multiPresentationButton.TabIndex = 1;
        this._multiPresentationButton.Text = "Multiple Page";
        this._multiPresentationButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        // 
        // _customPanel
        // 
        this._customPanel.Controls.Add(this._optSinglePageSize);
        this._customPanel.Controls.Add(this._customZoomNumericUpDown);
        this._customPanel.Controls.Add(this._optWebSize);
        this._customPanel.Controls.Add(this._optCustomSize);
        this._customPanel.Controls.Add(this._optPrinterSize);
        this._customPanel.Controls.Add(this._zoomPercentLabel);
        this._customPanel.EnableStateChange = false;
        this._customPanel.Location = new System.Drawing.Point(5, 119);
        this._customPanel.MinimumSize = new System.Drawing.Size(51, 34);
        this._customPanel.Name = "_customPanel";
        this._customPanel.Size = new System.Drawing.Size(211, 82);
        this._customPanel.State = Dranefen.GUI.TaskPanel.StateTypes.Open;
        this._customPanel.TabIndex = 1;
        this._customPanel.TabStop = false;
        this._customPanel.Text = "Sizing Options";
        // 
        // _optSinglePageSize
        // 
        this._optSinglePageSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._optSinglePageSize.Checked = true;
        this._optSinglePageSize.Location = new System.Drawing.Point(5, 6);
        this._optSinglePageSize.Name = "_optSinglePageSize";
        this._optSinglePageSize.Pushed = false;
        this._optSinglePageSize.Size = new System.Drawing.Size(59, 16);
        this._optSinglePageSize.SkinPath = "Skin/Control/TaskPanel/RadioButton.sgc";
        this._optSinglePageSize.TabIndex = 0;
        this._optSinglePageSize.Text = "Internal";
        this._optSinglePageSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._optSinglePageSize.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.SizingRadioButton_CheckedChanged);
        // 
        // _customZoomNumericUpDown
        // 
        this._customZoomNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._customZoomNumericUpDown.Location = new System.Drawing.Point(66, 28);
        this._customZoomNumericUpDown.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
        this._customZoomNumericUpDown.Minimum = new decimal(new int[] {
        5,
        0,
        0,
        0});
        this._customZoomNumericUpDown.Name = "_customZoomNumericUpDown";
        this._customZoomNumericUpDown.Size = new System.Drawing.Size(41, 20);
        this._customZoomNumericUpDown.TabIndex = 4;
        this._customZoomNumericUpDown.Value = new decimal(new int[] {
        100,
        0,
        0,
        0});
        this._customZoomNumericUpDown.Visible = false;
        this._customZoomNumericUpDown.ValueChanged += new System.EventHandler(this.CustomZoomNumericUpDown_ValueChanged);
        // 
        // _optWebSize
        // 
        this._optWebSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._optWebSize.Checked = false;
        this._optWebSize.Location = new System.Drawing.Point(120, 6);
        this._optWebSize.Name = "_optWebSize";
        this._optWebSize.Pushed = false;
        this._optWebSize.Size = new System.Drawing.Size(48, 16);
        this._optWebSize.SkinPath = "Skin/Control/TaskPanel/RadioButton.sgc";
        this._optWebSize.TabIndex = 2;
        this._optWebSize.Text = "Web";
        this._optWebSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._optWebSize.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.SizingRadioButton_CheckedChanged);
        // 
        // _optCustomSize
        // 
        this._optCustomSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._optCustomSize.Checked = false;
        this._optCustomSize.Location = new System.Drawing.Point(5, 28);
        this._optCustomSize.Name = "_optCustomSize";
        this._optCustomSize.Pushed = false;
        this._optCustomSize.Size = new System.Drawing.Size(60, 16);
        this._optCustomSize.SkinPath = "Skin/Control/TaskPanel/RadioButton.sgc";
        this._optCustomSize.TabIndex = 3;
        this._optCustomSize.Text = "Custom";
        this._optCustomSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._optCustomSize.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.OptCustomSize_CheckedChanged);
        // 
        // _optPrinterSize
        // 
        this._optPrinterSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._optPrinterSize.Checked = false;
        this._optPrinterSize.Location = new System.Drawing.Point(69, 6);
        this._optPrinterSize.Name = "_optPrinterSize";
        this._optPrinterSize.Pushed = false;
        this._optPrinterSize.Size = new System.Drawing.Size(46, 16);
        this._optPrinterSize.SkinPath = "Skin/Control/TaskPanel/RadioButton.sgc";
        this._optPrinterSize.TabIndex = 1;
        this._optPrinterSize.Text = "Print";
        this._optPrinterSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._optPrinterSize.CheckedChanged += new Dranefen.GUI.RadioButton.CheckedChangedHandler(this.SizingRadioButton_CheckedChanged);
        // 
        // _zoomPercentLabel
        // 
        this._zoomPercentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this._zoomPercentLabel.AutoSize = true;
        this._zoomPercentLabel.Location = new System.Drawing.Point(106, 31);
        this._zoomPercentLabel.Name = "_zoomPercentLabel";
        this._zoomPercentLabel.Size = new System.Drawing.Size(15, 13);
        this._zoomPercentLabel.TabIndex = 6;
        this._zoomPercentLabel.Text = "%";
        this._zoomPercentLabel.Visible = false;
        // 
        // _infoPanel
        // 
        this._infoPanel.Controls.Add(this._sizeInfoLabel);
        this._infoPanel.EnableStateChange = false;
        this._infoPanel.Location = new System.Drawing.Point(5, 206);
        this._infoPanel.MinimumSize = new System.Drawing.Size(51, 34);
        this._infoPanel.Name = "_infoPanel";
        this._infoPanel.Size = new System.Drawing.Size(211, 84);
        this._infoPanel.State = Dranefen.GUI.TaskPanel.StateTypes.Open;
        this._infoPanel.TabIndex = 2;
        this._infoPanel.TabStop = false;
        this._infoPanel.Text = "Page Info";
        // 
        // _sizeInfoLabel
        // 
        this._sizeInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._sizeInfoLabel.Location = new System.Drawing.Point(3, 4);
        this._sizeInfoLabel.Name = "_sizeInfoLabel";
        this._sizeInfoLabel.Size = new System.Drawing.Size(192, 47);
        this._sizeInfoLabel.TabIndex = 4;
        this._sizeInfoLabel.Text = "LabelPageSizeInfo";
        this._sizeInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // PrintScaleControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._taskPanelGroup);
        this.Name = "AlbumPagePropertiesControl";
        this.Size = new System.Drawing.Size(223, 292);
        ((System.ComponentModel.ISupportInitialize)(this._taskPanelGroup)).EndInit();
        this._taskPanelGroup.ResumeLayout(false);
        this._taskPanelGroup.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._presentationPanel)).EndInit();
        this._presentationPanel.ResumeLayout(false);
        this._presentationPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._customPanel)).EndInit();
        this._customPanel.ResumeLayout(false);
        this._customPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._customZoomNumericUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._infoPanel)).EndInit();
        this._infoPanel.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
	}

	private void UpdateCalculatedValues()
	{
		// The parameterless constructor leaves this null, and the size calculation dereferences
		// it.
		if (_parameter == null)
		{
			return;
		}

		OnCheckChanged();
		CustomZoomNumericUpDown_ValueChanged();
	}

	public TemplateGlobalParameters GetGlobalParameters()
	{
		return _parameter;
	}

	public void SetGlobalParameters(TemplateGlobalParameters parameter)
	{
		_parameter = parameter;
		UpdateCalculatedValues();
	}

	/// <summary>
	/// Reads the enabled state of the single-page presentation button. The custom radio option is
	/// not involved.
	/// </summary>
	public bool IsCustomSizeEnabled()
	{   return _singlePresentationButton.Enabled; }

	/// <summary>
	/// Enables or disables the single-page presentation button. The custom radio option and the
	/// percent box are not affected.
	/// </summary>
	public void SetCustomSizeEnabled(bool parameter)
	{   _singlePresentationButton.Enabled = parameter; }

	public bool IsScaleSizeEnabled()
	{ return _multiPresentationButton.Enabled; }

	/// <summary>
	/// Enabling pushes the multi-page button and disabling pushes the none button, so a selection
	/// always follows this call.
	/// </summary>
	public void SetScaleSizeEnabled(bool parameter)
	{   _multiPresentationButton.Enabled = parameter;

		if (IsScaleSizeEnabled() == true)
		{
			_multiPresentationButton.Pushed = true;
		}
		else 
		{   _presentationNoneButton.Pushed = true;  }
	}

	/// <summary>
	/// Custom is the fallback whenever none of the three other options is checked.
	/// </summary>
	public SurfaceScaleMode GetSelectedMode()
	{
		if (_optSinglePageSize.Checked)
		{   return SurfaceScaleMode.SinglePageSize;    }
		if (_optPrinterSize.Checked)
		{   return SurfaceScaleMode.PrinterSize;    }
		if (_optWebSize.Checked)
		{   return SurfaceScaleMode.WebSize;    }

		return SurfaceScaleMode.Custom;
	}

	public void SetSelectedMode(SurfaceScaleMode parameter)
	{
		SurfaceScaleMode p = parameter;

		// A value outside the four listed cases leaves the currently checked option as it is.
		switch (p)
		{
			case SurfaceScaleMode.SinglePageSize:
				_optSinglePageSize.Checked = true;
				break;
			case SurfaceScaleMode.PrinterSize:
				_optPrinterSize.Checked = true;
				break;
			case SurfaceScaleMode.WebSize:
				_optWebSize.Checked = true;
				break;
			case SurfaceScaleMode.Custom:
				_optCustomSize.Checked = true;
				break;
		}
	}

	/// <summary>
	/// Example: 150 in the custom box gives 1.5. With no option checked the ratio is 1.
	/// </summary>
	public double GetScaleRatio()
	{
		// The Web and Print branches read the parameters, so those must be set before either
		// option is checked and this is called.
		if (_optWebSize.Checked)
		{   return _parameter.WebSurfaceSizeRatio;  }
		if (_optPrinterSize.Checked)
		{   return _parameter.PrinterSurfaceSizeRatio;  }
		if (_optCustomSize.Checked)
		{   return ((double)_customZoomNumericUpDown.Value / 100);  }

		return 1;
	}

	/// <summary>
	/// Multiple is returned when neither the single-page nor the none button is pushed.
	/// </summary>
	public SurfaceSelection GetSelectedSurface()
	{
		if (_singlePresentationButton.Pushed)
		{
			return SurfaceSelection.Single;
		}
		if (_presentationNoneButton.Pushed)
		{
			return SurfaceSelection.None;
		}
		return SurfaceSelection.Multiple;
	}

	private void CustomSize_Click(
		object sender,
		EventArgs e)
	{
		// Checks the custom option, then shows the percent box and refreshes the size text.
		_optCustomSize.Checked = true;
		OnCheckChanged();
	}

	private void OnCheckChanged()
	{
		// The percent box and its label are shown only for the custom option.
		_customZoomNumericUpDown.Visible = _zoomPercentLabel.Visible = _optCustomSize.Checked;
		CustomZoomNumericUpDown_ValueChanged();
	}

	/// <summary>
	/// Recomputes the page-size text. It requires non-null parameters, so callers must run it only
	/// after those are set.
	/// </summary>
	private void CustomZoomNumericUpDown_ValueChanged()
	{
		// The shown resolution is the mean of both axes. Example: 300 and 600 give 450.
		float printingResolution = (_parameter.PrintSetting.Dpi.HorizontalResolution + _parameter.PrintSetting.Dpi.VerticalResolution) / 2;
		// A ratio of 1 covers the Internal option, so the surface is shown at its own pixel size.
		float zoomRatio = 1;
		if (_optPrinterSize.Checked)
		{
			zoomRatio = (float)_parameter.PrinterSurfaceSizeRatio;
		}
		else if (_optWebSize.Checked)
		{
			zoomRatio = (float)_parameter.WebSurfaceSizeRatio;
		}
		else if (_optCustomSize.Checked)
		{
			zoomRatio = (float)_customZoomNumericUpDown.Value / 100;
		}

		Units unit = Dranefen.Global.MainApplication.Configuration.PrintUnits;
		// Multiplying the inch values by this rate gives sizes in the configured print units.
		double convertionRate = UnitsUpDown.GetConvertionRate(Units.inches, unit);
		// Scales the surface by the zoom ratio. Example: 2000 by 1500 pixels at ratio 1.5 gives
		// 3000 by 2250.
		SizeF pagePixelSize = new SizeF(_parameter.SurfaceSize.Width * zoomRatio, _parameter.SurfaceSize.Height * zoomRatio);
		// Pixels are divided by the DPI of each axis to get inches, which are then converted to
		// the configured print units. Example: 3000 px at ratio 0.5 and 300 DPI gives 5 inches.
		SizeF pageRelativeSize = new SizeF(_parameter.SurfaceSize.Width * zoomRatio / (_parameter.PrintSetting.Dpi.HorizontalResolution), _parameter.SurfaceSize.Height * zoomRatio / (_parameter.PrintSetting.Dpi.VerticalResolution));
		_sizeInfoLabel.Text = string.Format("InfoPageSize", pagePixelSize.Width, pagePixelSize.Height, pageRelativeSize.Width * convertionRate, pageRelativeSize.Height * convertionRate, unit, printingResolution);
	}

	private void OptCustomSize_CheckedChanged(
		object sender,
		EventArgs e)
	{
		OnCheckChanged();
	}

	private void SizingRadioButton_CheckedChanged(
		object sender,
		EventArgs e)
	{
		CustomZoomNumericUpDown_ValueChanged();
	}

	/// <summary>
	/// Routed through the visibility update so the box and label stay in step before the text is
	/// recalculated.
	/// </summary>
	private void CustomZoomNumericUpDown_ValueChanged(
		object sender,
		EventArgs e)
	{ OnCheckChanged(); }
}
