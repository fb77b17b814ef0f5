/*
 * Provides an editor panel where the user picks a culture for month names and a start and end
 * month and year, and every choice is written into one parameters object. Each range control's
 * change handler first calls VerifyRangeValuesInterval, which can raise the end year or month to
 * match the start, and then stores its own value. Switching culture refills both month lists,
 * keeps their selected positions, and stores the culture's LCID. The controls must exist before
 * they are filled, and the current-year defaults reach the parameters through these same handlers.
 */
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.PluginsInterface;
using System;
using System.Globalization;

namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// Settings panel for the calendar photo set: picks a culture for month names and a
	/// month-and-year range, and writes each change straight into the parameters object it exposes.
	/// </summary>
	public class CalendarsPopularPhotoSetTemplateConfiguration : Dranefen.PluginsInterface.AutoDesigner.TemplateSettingsEditor
	{
        private NumericUpDown RangeStartYear;
        private Label label2;
        private NumericUpDown RangeEndYear;
        private Label label3;
        private ComboBox RangeStartMonth;
        private ComboBox RangeEndMonth;
        private ListBox LocalizationList;
        private Dranefen.GUI.GroupBox groupBox1;
        private Dranefen.GUI.GroupBox groupBox2;


        /// <summary>
        /// Created once and changed in place by the change handlers; Parameters returns this same
        /// instance.
        /// </summary>
        CalendarsPopularPhotoSetTemplateParameters _parameters = new CalendarsPopularPhotoSetTemplateParameters();

        public CalendarsPopularPhotoSetTemplateConfiguration()
        {
            InitializeComponent();

            // Must run after InitializeComponent, since it fills controls that the designer code
            // creates and wires to handlers.
            InitializeValues();

        }

        private void InitializeValues()
        {
            FillCultures();

            FillMonthsList(RangeStartMonth);
            FillMonthsList(RangeEndMonth);

            // Setting values here fires the change handlers, so the parameters get the start
            // values without a separate copy step.
            RangeStartYear.Value = DateTime.Today.Year;
            RangeEndYear.Value = DateTime.Today.Year;

            // Month indices are zero-based; the handlers store index + 1, so this selects January
            // through December of the current year.
            RangeStartMonth.SelectedIndex = 0;
            RangeEndMonth.SelectedIndex = 11;
        }

        private void FillMonthsList(ComboBox comboBox)
        {
            // Keeps the chosen month across a culture change; Clear resets SelectedIndex to -1,
            // and -1 is restored unchanged on the first fill.
            int selectedIndex = comboBox.SelectedIndex;

            comboBox.Items.Clear();
            for (int m = 1; m < 13; m++)
            {
                // GetMonthName takes 1 through 12, so the item at index m - 1 holds month m, which
                // is why the range handlers store SelectedIndex + 1.
                comboBox.Items.Add(CurrentLocalizationInfo.DateTimeFormat.GetMonthName(m));
            }

            // Restoring the index fires the month handler, which stores the same month again.
            comboBox.SelectedIndex = selectedIndex;
        }

        private CultureInfo CurrentLocalizationInfo
        {
            // Null while the list has no selection.
            get { return LocalizationList.SelectedItem as CultureInfo; }
        }

        private void FillCultures()
        {
            LocalizationList.Items.Clear();

            // Installed Win32 cultures are offered. Mono has none, so its specific cultures stand
            // in for them there; when neither comes back the list stays empty and no culture is
            // selected.
            CultureInfo[] cInfo = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
            if (cInfo == null || cInfo.Length == 0)
                cInfo = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            if (cInfo == null || cInfo.Length == 0)
                return;

            int ind = 0;
            int currentInd = 0;

            foreach (CultureInfo ci in cInfo)
            {
                LocalizationList.Items.Add(ci);

                // Preselects the user's UI culture; if no LCID matches, the first culture in the
                // list is chosen.
                if (ci.LCID == CultureInfo.CurrentUICulture.LCID)
                    currentInd = ind;

                ind++;
            }

            // Moving the selection away from -1 fires the list's SelectedIndexChanged handler,
            // which fills both month lists and stores the chosen culture's LCID.
            LocalizationList.SelectedIndex = currentInd;
        }
        #region Plugins Members

        public override PluginParameters Parameters
        {
            get { return _parameters; }
        }

        #endregion

        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.RangeStartYear = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.RangeEndYear = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.RangeStartMonth = new System.Windows.Forms.ComboBox();
            this.RangeEndMonth = new System.Windows.Forms.ComboBox();
            this.LocalizationList = new System.Windows.Forms.ListBox();
            this.groupBox1 = new Dranefen.GUI.GroupBox();
            this.groupBox2 = new Dranefen.GUI.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.RangeStartYear)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RangeEndYear)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // RangeStartYear
            // 
            this.RangeStartYear.Location = new System.Drawing.Point(44, 21);
            this.RangeStartYear.Maximum = new decimal(new int[] {
            2500,
            0,
            0,
            0});
            this.RangeStartYear.Minimum = new decimal(new int[] {
            1900,
            0,
            0,
            0});
            this.RangeStartYear.Name = "RangeStartYear";
            this.RangeStartYear.Size = new System.Drawing.Size(46, 20);
            this.RangeStartYear.TabIndex = 0;
            this.RangeStartYear.Value = new decimal(new int[] {
            1900,
            0,
            0,
            0});
            this.RangeStartYear.ValueChanged += new System.EventHandler(RangeStartYear_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "From";
            // 
            // RangeEndYear
            // 
            this.RangeEndYear.Location = new System.Drawing.Point(44, 48);
            this.RangeEndYear.Maximum = new decimal(new int[] {
            2500,
            0,
            0,
            0});
            this.RangeEndYear.Minimum = new decimal(new int[] {
            1900,
            0,
            0,
            0});
            this.RangeEndYear.Name = "RangeEndYear";
            this.RangeEndYear.Size = new System.Drawing.Size(46, 20);
            this.RangeEndYear.TabIndex = 2;
            this.RangeEndYear.Value = new decimal(new int[] {
            1900,
            0,
            0,
            0});
            this.RangeEndYear.ValueChanged += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
                VerifyRangeValuesInterval();

                _parameters.EndYear = (int)RangeEndYear.Value;
            });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Thru";
            // 
            // RangeStartMonth
            // 
            this.RangeStartMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.RangeStartMonth.FormattingEnabled = true;
            this.RangeStartMonth.Location = new System.Drawing.Point(96, 20);
            this.RangeStartMonth.Name = "RangeStartMonth";
            this.RangeStartMonth.Size = new System.Drawing.Size(87, 21);
            this.RangeStartMonth.TabIndex = 1;
            this.RangeStartMonth.SelectedIndexChanged += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
                VerifyRangeValuesInterval();

                _parameters.StartMonth = RangeStartMonth.SelectedIndex + 1;
            });
            // 
            // RangeEndMonth
            // 
            this.RangeEndMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.RangeEndMonth.FormattingEnabled = true;
            this.RangeEndMonth.Location = new System.Drawing.Point(96, 47);
            this.RangeEndMonth.Name = "RangeEndMonth";
            this.RangeEndMonth.Size = new System.Drawing.Size(87, 21);
            this.RangeEndMonth.TabIndex = 3;
            this.RangeEndMonth.SelectedIndexChanged += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
                VerifyRangeValuesInterval();

                _parameters.EndMonth = RangeEndMonth.SelectedIndex + 1;
            });
            // 
            // LocalizationList
            // 
            this.LocalizationList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LocalizationList.FormattingEnabled = true;
            this.LocalizationList.Location = new System.Drawing.Point(12, 20);
            this.LocalizationList.Name = "LocalizationList";
            this.LocalizationList.Size = new System.Drawing.Size(194, 290);
            this.LocalizationList.TabIndex = 0;
            this.LocalizationList.SelectedIndexChanged += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
                FillMonthsList(RangeStartMonth);
                FillMonthsList(RangeEndMonth);

                _parameters.CultureLCID = (LocalizationList.SelectedItem as CultureInfo).LCID;
            });
            // 
            // groupBox1
            // 
            this.groupBox1.CaptionColor = System.Drawing.Color.Black;
            this.groupBox1.Controls.Add(this.LocalizationList);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(219, 327);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.Text = "Calendars localization";
            // 
            // groupBox2
            // 
            this.groupBox2.CaptionColor = System.Drawing.Color.Black;
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.RangeStartYear);
            this.groupBox2.Controls.Add(this.RangeEndMonth);
            this.groupBox2.Controls.Add(this.RangeStartMonth);
            this.groupBox2.Controls.Add(this.RangeEndYear);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Right;
            this.groupBox2.Location = new System.Drawing.Point(219, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(195, 327);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.Text = "Dates range settings";
            // 
            // CalendarsPopularPhotoSetTemplateConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "CalendarsPopularPhotoSetTemplateConfiguration";
            this.Size = new System.Drawing.Size(414, 327);
            ((System.ComponentModel.ISupportInitialize)(this.RangeStartYear)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RangeEndYear)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

		}

        /// <summary>
        /// The range is clamped before the value is stored: if the new start year passes the end
        /// year, the end is raised and stored through its own handler before StartYear is written.
        /// </summary>
        private void RangeStartYear_ValueChanged(object sender, System.EventArgs e)
        {
            VerifyRangeValuesInterval();

            _parameters.StartYear = (int)RangeStartYear.Value;
        }
		#endregion

        /// <summary>
        /// Clamps the end of the range so it never falls before the start. Setting a value here
        /// fires the handlers again, which call back in but change nothing once the range is in
        /// order.
        /// </summary>
        private void VerifyRangeValuesInterval()
        {
            if (RangeEndYear.Value < RangeStartYear.Value)
            {
                RangeEndYear.Value = RangeStartYear.Value;
            }

            // The month is compared only within one year, so an end month earlier than the start
            // is allowed when the end year is later.
            if (RangeEndYear.Value == RangeStartYear.Value)
            {
                if (RangeEndMonth.SelectedIndex < RangeStartMonth.SelectedIndex)
                {
                    // Example: with start index 5 and end index 2 in the same year, the end is set
                    // to 5, and its handler then stores EndMonth as 6.
                    RangeEndMonth.SelectedIndex = RangeStartMonth.SelectedIndex;                    
                }
            }
        }
    }
}
