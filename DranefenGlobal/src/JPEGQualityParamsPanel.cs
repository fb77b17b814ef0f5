/*
 * Provides the JPEG options panel, where the user picks a quality from four fixed presets or from
 * a 1–100 trackbar, and turns that choice into GDI+ encoder parameters. The preset list and the
 * combo box are filled in the same order, so a combo index is also a list index, and the last
 * entry, with quality -1, stands for Custom. Two event handlers keep the combo and the trackbar in
 * step, and updatingFromPreset stops a preset change from bouncing back to Custom. The starting
 * choice comes from the configured default quality, and SaveCurrentParameters writes the current
 * choice back there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;
using Dranefen.Imaging;
using Dranefen.ImageTypes;
using Dranefen.GUI;
using Dranefen.General;

namespace Dranefen.Global
{
	public partial class JPEGQualityParamsPanel : ImageTypeParameters
	{
		private sealed partial class QualityPreset
		{
			/// <summary>
			/// Encoder quality for this preset; -1 marks the Custom entry, which FillPresets lists
			/// without a number and the combo handler treats as a switch to the trackbar panel.
			/// </summary>
			private long quality;
			private string name;
			private string description;
			public QualityPreset(long quality, string name) : this(quality, name, null)
			{
			}
			public QualityPreset(long quality, string name, string description)
			{
				this.SetQuality(quality);
				this.SetName(name);
				this.SetDescription(description);
			}
			public long GetQuality()
			{
				return this.quality;
			}
			private void SetQuality(long value)
			{
				this.quality = value;
			}
			public string GetName()
			{
				return this.name;
			}
			private void SetName(string value)
			{
				this.name = value;
			}
			public string GetDescription()
			{
				return this.description;
			}
			private void SetDescription(string value)
			{
				this.description = value;
			}
		}
		/// <summary>
		/// Kept in the same order as cmbPredefinedValues.Items, so the combo's SelectedIndex is
		/// used directly as an index into this list.
		/// </summary>
		private List<QualityPreset> qualityPresets = new List<QualityPreset>();
		/// <summary>
		/// After FillPresets runs, index 1 is the Medium (80) preset.
		/// </summary>
		private int defaultPresetIndex = 1;
		/// <summary>
		/// True only while the combo handler copies a preset's value to the trackbar, so the
		/// trackbar handler knows not to switch the combo to Custom.
		/// </summary>
		private bool updatingFromPreset;
		private IContainer components;
		private ComboBox cmbPredefinedValues;
		private Label lblNumericValue;
		private HorizontalTrackBar tbrValueSelect;
		private PanelsHost hpsValues;
		private HostedPanel hpnPredefinedValue;
		private Label lblPredefinedValue;
		private HostedPanel hfpCustomValue;
		private Label lblJPEGQuality;
		public JPEGQualityParamsPanel()
		{
			this.InitializeComponent();
			// The presets must exist before LoadDefaultQuality runs, because selecting a combo
			// index makes the handler look the preset up in qualityPresets.
			this.FillPresets();
			this.LoadDefaultQuality();
		}
		private void FillPresets()
		{
			this.qualityPresets.Add(new QualityPreset(95L, "High", "95%\r\nHigh quality."));
			this.qualityPresets.Add(new QualityPreset(80L, "Medium", "80%\r\nMedium quality."));
			this.qualityPresets.Add(new QualityPreset(60L, "Low", "60%\r\nLow quality."));
			this.qualityPresets.Add(new QualityPreset(30L, "Very low", "30%\r\nVery low quality."));
			this.qualityPresets.Add(new QualityPreset(-1L, "Custom"));
			foreach (QualityPreset preset in this.qualityPresets)
			{
				// For example, High shows as "High (95)", while Custom shows only its name.
				if (preset.GetQuality() >= 0L)
				{
					this.cmbPredefinedValues.Items.Add(string.Format("{0} ({1})", preset.GetName(), preset.GetQuality()));
				}
				else
				{
					this.cmbPredefinedValues.Items.Add(string.Format("{0}", preset.GetName()));
				}
			}
		}
		private void LoadDefaultQuality()
		{
			this.cmbPredefinedValues.SelectedIndex = this.defaultPresetIndex;
			this.tbrValueSelect.Value = 100;
			long defaultJPEGQuality = MainApplication.Configuration.DefaultJPEGQuality;
			// A configured 80 selects Medium; 75 matches no preset, so the trackbar is set to 75,
			// and its ValueChanged handler, running with updatingFromPreset false, selects Custom.
			// Values outside 0–100 fall back to the default preset.
			if (defaultJPEGQuality >= 0L && defaultJPEGQuality <= 100L)
			{
				bool flag = false;
				for (int i = 0; i < this.qualityPresets.Count; i++)
				{
					if (this.qualityPresets[i].GetQuality() == defaultJPEGQuality)
					{
						this.cmbPredefinedValues.SelectedIndex = i;
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					this.tbrValueSelect.Value = (int)defaultJPEGQuality;
					return;
				}
			}
			else
			{
				this.cmbPredefinedValues.SelectedIndex = this.defaultPresetIndex;
			}
		}
		private long GetSelectedPresetQuality()
		{
			return InvokeManager.Generic.InvokeMethod<long>(this, new InvokeHandler<long>(this.ReadSelectedPresetQuality));
		}
		private long ReadSelectedPresetQuality()
		{
			// Throws ArgumentOutOfRangeException when nothing is selected (SelectedIndex -1), and
			// returns -1 when Custom is selected.
			return this.qualityPresets[this.cmbPredefinedValues.SelectedIndex].GetQuality();
		}
		public override void ResetSettings()
		{
			this.cmbPredefinedValues.SelectedIndex = this.defaultPresetIndex;
		}
		public override bool HasSettings
		{
			get
			{
				return true;
			}
		}
		public override EncoderParameters Parameters
		{
			get
			{
				EncoderParameters encoderParameters = new EncoderParameters(1);
				// QualityFactor is a long, so the EncoderParameter holds one 64-bit quality value.
				encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, this.QualityFactor);
				return encoderParameters;
			}
		}
		public override ImageCodecInfo Codec
		{
			get
			{
				return ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg);
			}
		}
		public long QualityFactor
		{
			get
			{
				// The visible panel, not the combo index, picks the source; selecting Custom shows
				// hfpCustomValue, so the trackbar value is returned instead of the Custom preset's
				// -1.
				if (this.hpsValues.SelectedPanel == this.hfpCustomValue)
				{
					return (long)this.tbrValueSelect.Value;
				}
				return this.GetSelectedPresetQuality();
			}
		}
		public override void SaveCurrentParameters()
		{
			base.SaveCurrentParameters();
			// LoadDefaultQuality reads this value the next time the panel is built, so a custom 75
			// comes back as Custom with the trackbar at 75.
			MainApplication.Configuration.DefaultJPEGQuality = this.QualityFactor;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Besides layout, this wires two handlers. The combo handler either shows the custom panel
		/// or copies the preset's description and quality. The trackbar handler updates the percent
		/// label and, outside preset updates, selects the last (Custom) entry. Both handlers raise
		/// the setting-changed event.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmbPredefinedValues = new ComboBox();
			this.lblNumericValue = new Label();
			this.tbrValueSelect = new HorizontalTrackBar();
			this.hpsValues = new PanelsHost();
			this.hpnPredefinedValue = new HostedPanel();
			this.lblPredefinedValue = new Label();
			this.hfpCustomValue = new HostedPanel();
			this.lblJPEGQuality = new Label();
			this.hpsValues.SuspendLayout();
			this.hpnPredefinedValue.SuspendLayout();
			this.hfpCustomValue.SuspendLayout();
			base.SuspendLayout();
			this.cmbPredefinedValues.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.cmbPredefinedValues.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPredefinedValues.FormattingEnabled = true;
			this.cmbPredefinedValues.Location = new Point(51, 3);
			this.cmbPredefinedValues.Name = "_cmbPredefinedValues";
			this.cmbPredefinedValues.Size = new Size(331, 21);
			this.cmbPredefinedValues.TabIndex = 0;
			this.cmbPredefinedValues.SelectedIndexChanged += delegate(object e, EventArgs i) {
				QualityPreset preset = this.qualityPresets[this.cmbPredefinedValues.SelectedIndex];
				if (preset.GetQuality() == -1L)
				{
					this.hpsValues.SelectedPanel = this.hfpCustomValue;
				}
				else
				{
					this.updatingFromPreset = true;
					this.lblPredefinedValue.Text = preset.GetDescription();
					this.hpsValues.SelectedPanel = this.hpnPredefinedValue;
					this.tbrValueSelect.Value = (int)this.GetSelectedPresetQuality();
					this.updatingFromPreset = false;
				}
				base.InitiateSettingChangedEvent();
			};
			this.lblNumericValue.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.lblNumericValue.AutoSize = true;
			this.lblNumericValue.Location = new Point(294, 7);
			this.lblNumericValue.Name = "_lblNumericValue";
			this.lblNumericValue.Size = new Size(33, 13);
			this.lblNumericValue.TabIndex = 8;
			this.lblNumericValue.Text = "(NA%)";
			this.lblNumericValue.TextAlign = ContentAlignment.MiddleCenter;
			this.tbrValueSelect.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.tbrValueSelect.BaseColor = Color.Empty;
			this.tbrValueSelect.CustomValues = null;
			this.tbrValueSelect.ImageList = null;
			this.tbrValueSelect.LineRulerThickness = 1;
			this.tbrValueSelect.Location = new Point(0, 1);
			this.tbrValueSelect.Maximum = 100;
			this.tbrValueSelect.Minimum = 1;
			this.tbrValueSelect.Name = "_tbrValueSelect";
			this.tbrValueSelect.Pushed = false;
			this.tbrValueSelect.RulersColor = Color.FromArgb(51, 51, 51);
			this.tbrValueSelect.RulersType = TrackBarBase.RulerTypes.Lines;
			this.tbrValueSelect.ShadowEnabled = ExpandedBoolean.True;
			this.tbrValueSelect.Size = new Size(296, 26);
			this.tbrValueSelect.TabIndex = 7;
			this.tbrValueSelect.Text = "horizontalTrackBar2";
			this.tbrValueSelect.TextAlign = ContentAlignment.MiddleCenter;
			this.tbrValueSelect.Value = 100;
			this.tbrValueSelect.ValuesFormat = "{0}";
			this.tbrValueSelect.ValueChanged += delegate(object e, EventArgs i) {
				this.lblNumericValue.Text = string.Format("{0}%", this.tbrValueSelect.Value);
				if (!this.updatingFromPreset)
				{
					this.cmbPredefinedValues.SelectedIndex = this.qualityPresets.Count - 1;
				}
				base.InitiateSettingChangedEvent();
			};
			this.hpsValues.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.hpsValues.Controls.Add(this.hpnPredefinedValue);
			this.hpsValues.Controls.Add(this.hfpCustomValue);
			this.hpsValues.Location = new Point(51, 25);
			this.hpsValues.Name = "_hpsValues";
			this.hpsValues.SelectedIndex = 0;
			this.hpsValues.SelectedPanel = this.hpnPredefinedValue;
			this.hpsValues.Size = new Size(331, 30);
			this.hpsValues.TabIndex = 10;
			this.hpnPredefinedValue.Controls.Add(this.lblPredefinedValue);
			this.hpnPredefinedValue.Image = null;
			this.hpnPredefinedValue.Location = new Point(0, 0);
			this.hpnPredefinedValue.Name = "_hpnPredefinedValue";
			this.hpnPredefinedValue.Size = new Size(331, 30);
			this.hpnPredefinedValue.TabFontColor = Color.Empty;
			this.hpnPredefinedValue.Text = "hostedPanel1";
			this.lblPredefinedValue.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			this.lblPredefinedValue.AutoEllipsis = true;
			this.lblPredefinedValue.ForeColor = Color.FromArgb(64, 64, 64);
			this.lblPredefinedValue.Location = new Point(-2, 3);
			this.lblPredefinedValue.Name = "_lblPredefinedValue";
			this.lblPredefinedValue.Size = new Size(330, 27);
			this.lblPredefinedValue.TabIndex = 0;
			this.lblPredefinedValue.Text = "95%\r\nHigh quality.";
			this.hfpCustomValue.Controls.Add(this.tbrValueSelect);
			this.hfpCustomValue.Controls.Add(this.lblNumericValue);
			this.hfpCustomValue.Image = null;
			this.hfpCustomValue.Location = new Point(0, 0);
			this.hfpCustomValue.Name = "_hfpCustomValue";
			this.hfpCustomValue.Size = new Size(331, 30);
			this.hfpCustomValue.TabFontColor = Color.Empty;
			this.hfpCustomValue.Text = "hostedPanel2";
			this.lblJPEGQuality.AutoSize = true;
			this.lblJPEGQuality.Location = new Point(3, 6);
			this.lblJPEGQuality.Name = "_lblJPEGQuality";
			this.lblJPEGQuality.Size = new Size(42, 13);
			this.lblJPEGQuality.TabIndex = 11;
			this.lblJPEGQuality.Text = "Quality:";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.lblJPEGQuality);
			base.Controls.Add(this.hpsValues);
			base.Controls.Add(this.cmbPredefinedValues);
			base.Name = "JPEGQualityParamsPanel";
			base.Size = new Size(385, 57);
			this.hpsValues.ResumeLayout(false);
			this.hpnPredefinedValue.ResumeLayout(false);
			this.hfpCustomValue.ResumeLayout(false);
			this.hfpCustomValue.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
