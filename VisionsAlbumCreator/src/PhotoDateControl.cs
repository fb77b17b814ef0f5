/*
 * Edits and applies the dates of one photo. LoadDates fills the pickers from the photo's current
 * taken date, posted date and granularity, and enables editing only for the owner with write
 * permission. The checkbox switches between an exact date-and-time panel and a month/year panel,
 * and the checkbox and combo handlers keep the shared _granularity field in step with what is
 * shown. ApplyDates, called from the apply button, builds both dates from the pickers and sends
 * them with the granularity and the stored photo id to the connector, raising the date-changed
 * event only on success. LoadDates has to run first, since it sets the photo id that ApplyDates
 * and the EXIF link use.
 */
using System.Windows.Forms;
using Dranefen.FlickrServices;
using Dranefen.GUI;

/// <summary>
/// Panel that edits the taken date (exact, month or year) and the posted date of one photo and
/// sends both to the photo service.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
sealed class PhotoDateControl: UserControl
{
    public delegate void DatesSetHandler(object sender, System.EventArgs e);
    public delegate void DateChangedHandler(object sender, System.EventArgs e);
    /// <summary>
    /// The events are private, so subscribers attach only through the Add/Remove methods below.
    /// </summary>
    private event DateChangedHandler _onRun;
    private event DatesSetHandler _onSelectionChanged;

    /// <summary>
    /// Tag id looked up in the photo's EXIF list to find the original capture date.
    /// </summary>
    private const int DateTimeOriginalTagId = 36867;

    /// <summary>
    /// The handler runs after each successful ApplyDates, whether that came from the apply button
    /// or from a direct call.
    /// </summary>
    public void AddDateChangedHandler(DateChangedHandler handler)
    {
        _onRun += handler;
    }

    public void RemoveDateChangedHandler(DateChangedHandler handler)
    {
        _onRun -= handler;
    }

    public void AddDatesSetHandler(DatesSetHandler handler)
    {
        _onSelectionChanged += handler;
    }

    public void RemoveDatesSetHandler(DatesSetHandler handler)
    {
        _onSelectionChanged -= handler;
    }

    /// <summary>
    /// Raises the date-changed event with this control as sender; ApplyDates calls it only after
    /// the service call succeeds.
    /// </summary>
    private void OnRun(object sender, System.EventArgs e)
    {
        // This is skipped when no handler is attached, because invoking a null delegate throws.
        if (_onRun != null)
        {
            _onRun(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// LoadDates sets this and ApplyDates and the EXIF link read it; it stays null until LoadDates
    /// runs.
    /// </summary>
    private string _photoId;
    /// <summary>
    /// ApplyDates, LoadDates and the checkbox and combo handlers all write this, and whichever runs
    /// last decides what GetGranularity returns.
    /// </summary>
    private Granularity _granularity;

    #region MainMethods

    /// <summary>
    /// Applica la data scelta alla foto
    /// </summary>
    public void ApplyDates()
    {
        // Stays false if anything throws, so the date-changed event is raised only after a
        // successful update.
        bool isSuccess = false;
        try
        {
            // The wait cursor is set before the blocking service call, and the finally block
            // restores it.
            Cursor = Cursors.WaitCursor;

            // Default for the exact-date path; the month/year branch below overwrites it.
            _granularity = Granularity.Full;

            // This receives the taken date; in the month/year branches it is midnight on the first
            // of the month, marked Utc.
            System.DateTime local;
            if (_useOriginalDateCheckBox.Checked)
            {
                // Date part comes from the date picker and time part from the separate time
                // picker; the result has Unspecified kind.
                local = new System.DateTime(_originalDateTaken.Value.Year, _originalDateTaken.Value.Month,
                                            _originalDateTaken.Value.Day, _originalTimePicer.Value.Hour,
                                            _originalTimePicer.Value.Minute, _originalTimePicer.Value.Second);
            }
            else
            {
                // Index 12 is the "Year" entry after the twelve months, so only the year is kept.
                if (_lastMonthCombo.SelectedIndex == 12) //Ultimo elemenot dell'elenco, l'anno
                {
                    // Throws FormatException on a non-numeric year; the catch below shows it as an
                    // error and nothing is sent.
                    local = new System.DateTime(System.Int32.Parse(_lastMonthYearTextBox.Text), 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    _granularity = Granularity.YearOnly;
                }
                else
                {
                    // Combo index 0..11 maps to months 1..12, e.g. index 2 ("Mar") with year 2005
                    // gives 1 March 2005.
                    local = new System.DateTime(System.Int32.Parse(_lastMonthYearTextBox.Text), _lastMonthCombo.SelectedIndex + 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    _granularity = Granularity.YearAndMonth;
                }
            }

            // Posted date built from its own date and time pickers and marked Local.
            System.DateTime utc = new System.DateTime(_taken.Value.Year, _taken.Value.Month, _taken.Value.Day,
              _takenTimePicer.Value.Hour, _takenTimePicer.Value.Minute, _takenTimePicer.Value.Second, System.DateTimeKind.Local);

            // The arguments go as the posted date first, then the taken date, then the
            // granularity. If this call throws, isSuccess stays false.
            AppServices.Instance.GetFlickrConnector().Photos_SetDates(_photoId, utc, local, _granularity);

            isSuccess = true;
        }
        catch (System.Exception ex)
        {
            // The text depends on the exception type: service errors carry a numeric code, while
            // other exceptions have only their message.
            string message = null;
            FlickrException flickrEx = ex as FlickrException;
            if (flickrEx != null)
            {
                // Service error code 1 is shown as a permission message; any other code shows the
                // service's own text.
                switch (flickrEx.Code)
                {
                    case 1:
                        message = "Permission denied";
                        break;
                    default:
                        message = "Error: " + flickrEx.Message;
                        break;
                }
            }
            else
            {
                message = "Error: " + ex.Message;
            }
            // Service errors and other failures share the same caption and icon.
            MsgBox.Show(message, "Flickr error", MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
        }
        finally
        {
            // Runs on success and failure alike, so the wait cursor never stays on.
            Cursor = Cursors.Default;
            if (isSuccess)
            {
                // The event is raised after the cursor is restored, so handlers run with the
                // normal cursor.
                OnRun(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Fills the panel from a photo's current dates and enables editing only for the photo's owner
    /// with read-write permission.
    /// </summary>
    public void LoadDates(string owner, string photoId, System.DateTime dateTaken, Granularity granularity, System.DateTime lastUpdated)
    {
        _photoId = photoId;

        // The same value goes into both date and time pickers; each shows only its own part.
        _originalDateTaken.Value = _originalTimePicer.Value = dateTaken;
        _taken.Value = _takenTimePicer.Value = lastUpdated;
        _granularity = granularity;

        // The month and year fields are filled only for partial granularity; for Full, the combo
        // and the year box keep their earlier values.
        switch (granularity)
        {
            case Granularity.YearOnly:
                // Selects the "Year" entry, which also fires the combo handler and sets the
                // granularity again.
                _lastMonthCombo.SelectedIndex = 12;                    
                _lastMonthYearTextBox.Text = dateTaken.Year.ToString();

                // This shows the month/year panel, but setting the checkbox below may switch
                // panels again through its handler.
                _monthYearHostedPanels.SelectedPanel = _dateTimePanel;
                break;
            case Granularity.YearAndMonth:
                // Month 1..12 becomes combo index 0..11.
                _lastMonthCombo.SelectedIndex = dateTaken.Month - 1;
                _lastMonthYearTextBox.Text = dateTaken.Year.ToString();

                _monthYearHostedPanels.SelectedPanel = _dateTimePanel;
                break;
            default:
                // Full, and any other granularity value, shows the exact-date panel.
                _monthYearHostedPanels.SelectedPanel = _dateOnlyPanel;
                break;
        }

        // Changing Checked raises the check handler, which switches the visible panel and may
        // overwrite _granularity.
        _useOriginalDateCheckBox.Checked = (granularity == Granularity.Full);

        // One boolean drives all editing controls and the EXIF link: true only when the caller
        // owns the photo and has at least read-write permission.
        _infoPanel.Enabled = 
            _monthYearHostedPanels.Enabled = _useOriginalDateCheckBox.Enabled = 
            _runIconButton.Enabled = _getLastModDate.Visible =  
            ((owner == AppServices.Instance.GetFlickrConnector().Caller.ID) && 
            (AppServices.Instance.GetFlickrConnector().ApplicationPermissoions >= PermissionLevels.Write));
    }

    /// <summary>
    /// This returns only the taken-date picker, not the combined date and time or the month/year
    /// value that ApplyDates sends.
    /// </summary>
    public System.DateTime GetTakenDate()
    {
        return _originalDateTaken.Value;
    }

    /// <summary>
    /// The value reflects whichever of LoadDates, ApplyDates or the checkbox and combo handlers set
    /// it last.
    /// </summary>
    public Granularity GetGranularity()
    {
        return _granularity;
    }

    /// <summary>
    /// This returns the posted-date picker alone; the separate time picker that ApplyDates combines
    /// with it is not read here.
    /// </summary>
    public System.DateTime GetPostedDate()
    {
        return _taken.Value;
    }

    #endregion

    #region Events

    /// <summary>
    /// Keeps the visible panel and _granularity in step with the checkbox.
    /// </summary>
    private void OnUseOriginalDateCheckBoxCheckCahanged(object sender, System.EventArgs e)
    {
        // Checked means an exact date and time; unchecked means month or year granularity, chosen
        // from the combo.
        if (_useOriginalDateCheckBox.Checked)
        {
            _monthYearHostedPanels.SelectedPanel = _dateOnlyPanel;
            _granularity = Granularity.Full;
        }
        else
        {
            // Forces a valid month selection so the month/year panel never shows an empty combo.
            if (_lastMonthCombo.SelectedIndex < 0 || _lastMonthCombo.SelectedIndex >= _lastMonthCombo.Items.Count)
                _lastMonthCombo.SelectedIndex = 0;
            _monthYearHostedPanels.SelectedPanel = _dateTimePanel;
            // This uses the same index rule as the combo handler: 12 is the year-only entry.
            if (_lastMonthCombo.SelectedIndex == 12) //l'anno
            {
                _granularity = Granularity.YearOnly;
            }
            else
            {
                _granularity = Granularity.YearAndMonth;
            }
        }
    }

    /// <summary>
    /// Rejects text that is not an integer or a year outside 1824 to the current year; cancelling
    /// keeps focus in the box.
    /// </summary>
    private void OnValidatingYearTextBox(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // Parse throws on empty or non-numeric text, and the catch turns that into a cancel
            // too. For example, "1990" passes, while "1700" or next year cancels.
            int year = System.Int32.Parse(_lastMonthYearTextBox.Text);
            if (year < 1824 || year > System.DateTime.Now.Year)
            {
                e.Cancel = true;
            }
        }
        catch
        {
            e.Cancel = true;
        }
        finally
        {
            // A parse failure and an out-of-range year both show this same single warning.
            if (e.Cancel)
            {
                MsgBox.Show(string.Format("Please insert a valid year, between {0} and 1800.",
                    System.DateTime.Now.Year), "Invalid date", MessageBoxButtons.OK, MessageBoxIcon.Warning, this);
            }
        }
    }


    private void OnLastMonthComboSelectedIndexChanged(object sender, System.EventArgs e)
    {
        // This fires on every index change, including those set from code in LoadDates and in the
        // checkbox handler, so the granularity follows the combo even while the month/year panel
        // is hidden.
        if (_lastMonthCombo.SelectedIndex == 12)
        {
            _granularity = Granularity.YearOnly;
        }
        else
        {
            _granularity = Granularity.YearAndMonth;
        }
    }

    /// <summary>
    /// Fetches the photo's EXIF data and, if an original capture date is found, puts it in the
    /// pickers and switches to the exact-date mode.
    /// </summary>
    private void OnLinkClick(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
        // The wait cursor covers the blocking EXIF request, and every exit below restores it.
        Cursor = Cursors.WaitCursor;
        ExifProperties exif;
        try
        {
            exif = AppServices.Instance.GetFlickrConnector().Photos_GetExif(_photoId);
        }
        catch (System.Exception ex)
        {
            // A failed call is shown as ApplyDates shows one, and the cursor comes back.
            Cursor = Cursors.Default;
            MsgBox.Show("Error: " + ex.Message, "Flickr error", MessageBoxButtons.OK, MessageBoxIcon.Hand, this);
            return;
        }
        bool disp = false;
        // A null result or a null property list falls straight through to the "not available"
        // message.
        if (exif != null && exif.Properties != null)
        {
            // Stops at the first tag that converts to a usable date.
            for (int i = 0; i < exif.Properties.Length && !disp; i++)
            {
                if (exif.Properties[i].Tag == DateTimeOriginalTagId)
                {
                    // The tag's raw value is converted by the imaging helper.
                    System.DateTime taken = Dranefen.Imaging.ExifEditor.ConvertToDateTime(exif.Properties[i].Raw);
                    // MinValue is treated as an unreadable date, and the search goes on.
                    if (taken != System.DateTime.MinValue)
                    {
                        // This fills the date and time pickers together; setting Checked then
                        // raises the check handler, which shows the exact-date panel and sets Full
                        // granularity.
                        _originalDateTaken.Value = _originalTimePicer.Value = taken;
                        _useOriginalDateCheckBox.Checked = true;
                        disp = true;
                    }
                }
            }
        }
        // Shown when there is no EXIF data, no matching tag, or no readable value.
        if (!disp)
        {
            MsgBox.Show("Original date not available.\n(The photo doesn't contains EXIF data or it has been sanitized from the author). ", "Exif data", MessageBoxButtons.OK,
                MessageBoxIcon.Warning, this);
        }
        // This is reached after a found date and after a missing one, but not after a failed call,
        // which restored the cursor itself.
        Cursor = Cursors.Default;
    }

    private void IconButtonClicked(object sender, System.EventArgs e)
    {
        // ApplyDates reports its own errors, so nothing is caught here.
        ApplyDates();
    }

    #endregion

    #region Ctor

    public PhotoDateControl()
    {
        // This builds and wires all child controls; the checkbox starts checked and the exact-date
        // panel starts selected.
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        // The designer container is released if present, and then the base class disposes the
        // child controls.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    /// <summary>
    /// This creates the child controls and puts the exact-date pickers and the month/year fields
    /// into two hosted panels at the same spot. It then wires the checkbox, combo, year box, link
    /// and apply button to the handlers above.
    /// </summary>
    private void InitializeComponent()
    {
        this._taken = new System.Windows.Forms.DateTimePicker();
        this._takenLabel = new System.Windows.Forms.Label();
        this._originalDateTaken = new System.Windows.Forms.DateTimePicker();
        this._originalLabel = new System.Windows.Forms.Label();
        this._originalTimePicer = new System.Windows.Forms.DateTimePicker();
        this._originalDateTimeLabel = new System.Windows.Forms.Label();
        this._takenTimePicer = new System.Windows.Forms.DateTimePicker();
        this._takenDateTimeLabel = new System.Windows.Forms.Label();
        this._useOriginalDateCheckBox = new Dranefen.GUI.CheckBox();
        this._opButtonsPanel = new System.Windows.Forms.Panel();
        this._runIconButton = new Dranefen.GUI.IconButton();
        this._monthYearHostedPanels = new Dranefen.GUI.PanelsHost();
        this._dateOnlyPanel = new Dranefen.GUI.HostedPanel();
        this._dateTimePanel = new Dranefen.GUI.HostedPanel();
        this._lastMonthYearTextBox = new System.Windows.Forms.TextBox();
        this._lastMonthLabel = new System.Windows.Forms.Label();
        this._lastMonthCombo = new System.Windows.Forms.ComboBox();
        this._lastMonthTextLabel = new System.Windows.Forms.Label();
        this._getLastModDate = new System.Windows.Forms.LinkLabel();
        this._infoPanel = new System.Windows.Forms.Panel();
        this._infoLabel = new System.Windows.Forms.Label();
        this._optionLabel = new System.Windows.Forms.Label();
        this.toolTip1 = new Dranefen.GUI.Components.ToolTip();
        this._opButtonsPanel.SuspendLayout();
        this._monthYearHostedPanels.SuspendLayout();
        this._dateOnlyPanel.SuspendLayout();
        this._dateTimePanel.SuspendLayout();
        this._infoPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _taken
        // 
        this._taken.Format = System.Windows.Forms.DateTimePickerFormat.Short;
        this._taken.Location = new System.Drawing.Point(43, 3);
        this._taken.Name = "_taken";
        this._taken.Size = new System.Drawing.Size(113, 21);
        this._taken.TabIndex = 0;
        this.toolTip1.SetToolTip(this._taken, "");
        // 
        // _takenLabel
        // 
        this._takenLabel.AutoSize = true;
        this._takenLabel.Location = new System.Drawing.Point(169, 7);
        this._takenLabel.Name = "_takenLabel";
        this._takenLabel.Size = new System.Drawing.Size(33, 13);
        this._takenLabel.TabIndex = 22;
        this._takenLabel.Text = "Time";
        this.toolTip1.SetToolTip(this._takenLabel, "");
        // 
        // _originalDateTaken
        // 
        this._originalDateTaken.Format = System.Windows.Forms.DateTimePickerFormat.Short;
        this._originalDateTaken.Location = new System.Drawing.Point(43, 3);
        this._originalDateTaken.Name = "_originalDateTaken";
        this._originalDateTaken.Size = new System.Drawing.Size(113, 21);
        this._originalDateTaken.TabIndex = 0;
        this.toolTip1.SetToolTip(this._originalDateTaken, "");
        // 
        // _originalLabel
        // 
        this._originalLabel.AutoSize = true;
        this._originalLabel.Location = new System.Drawing.Point(3, 7);
        this._originalLabel.Name = "_originalLabel";
        this._originalLabel.Size = new System.Drawing.Size(34, 13);
        this._originalLabel.TabIndex = 16;
        this._originalLabel.Text = "Date:";
        this.toolTip1.SetToolTip(this._originalLabel, "");
        // 
        // _originalTimePicer
        // 
        this._originalTimePicer.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this._originalTimePicer.Location = new System.Drawing.Point(207, 3);
        this._originalTimePicer.Name = "_originalTimePicer";
        this._originalTimePicer.ShowUpDown = true;
        this._originalTimePicer.Size = new System.Drawing.Size(104, 21);
        this._originalTimePicer.TabIndex = 1;
        this.toolTip1.SetToolTip(this._originalTimePicer, "");
        // 
        // _originalDateTimeLabel
        // 
        this._originalDateTimeLabel.AutoSize = true;
        this._originalDateTimeLabel.Location = new System.Drawing.Point(169, 7);
        this._originalDateTimeLabel.Name = "_originalDateTimeLabel";
        this._originalDateTimeLabel.Size = new System.Drawing.Size(33, 13);
        this._originalDateTimeLabel.TabIndex = 18;
        this._originalDateTimeLabel.Text = "Time";
        this.toolTip1.SetToolTip(this._originalDateTimeLabel, "");
        // 
        // _takenTimePicer
        // 
        this._takenTimePicer.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this._takenTimePicer.Location = new System.Drawing.Point(207, 3);
        this._takenTimePicer.Name = "_takenTimePicer";
        this._takenTimePicer.ShowUpDown = true;
        this._takenTimePicer.Size = new System.Drawing.Size(104, 21);
        this._takenTimePicer.TabIndex = 1;
        this.toolTip1.SetToolTip(this._takenTimePicer, "");
        // 
        // _takenDateTimeLabel
        // 
        this._takenDateTimeLabel.AutoSize = true;
        this._takenDateTimeLabel.Location = new System.Drawing.Point(3, 7);
        this._takenDateTimeLabel.Name = "_takenDateTimeLabel";
        this._takenDateTimeLabel.Size = new System.Drawing.Size(34, 13);
        this._takenDateTimeLabel.TabIndex = 20;
        this._takenDateTimeLabel.Text = "Date:";
        this.toolTip1.SetToolTip(this._takenDateTimeLabel, "");
        // 
        // _useOriginalDateCheckBox
        // 
        this._useOriginalDateCheckBox.Checked = true;
        this._useOriginalDateCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
        this._useOriginalDateCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this._useOriginalDateCheckBox.Location = new System.Drawing.Point(5, 50);
        this._useOriginalDateCheckBox.Name = "_useOriginalDateCheckBox";
        this._useOriginalDateCheckBox.Pushed = false;
        this._useOriginalDateCheckBox.Size = new System.Drawing.Size(128, 17);
        this._useOriginalDateCheckBox.SkinPath = "controls\\CheckBox";
        this._useOriginalDateCheckBox.TabIndex = 1;
        this._useOriginalDateCheckBox.Text = "Use original date";
        this._useOriginalDateCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this._useOriginalDateCheckBox.ThreeState = false;
        this.toolTip1.SetToolTip(this._useOriginalDateCheckBox, "");
        this._useOriginalDateCheckBox.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.OnUseOriginalDateCheckBoxCheckCahanged);
        // 
        // _opButtonsPanel
        // 
        this._opButtonsPanel.Controls.Add(this._runIconButton);
        this._opButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this._opButtonsPanel.Location = new System.Drawing.Point(0, 125);
        this._opButtonsPanel.Name = "_opButtonsPanel";
        this._opButtonsPanel.Size = new System.Drawing.Size(317, 36);
        this._opButtonsPanel.TabIndex = 23;
        this.toolTip1.SetToolTip(this._opButtonsPanel, "");
        // 
        // _runIconButton
        // 
        this._runIconButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._runIconButton.BaseColor = System.Drawing.Color.Empty;
        this._runIconButton.Image = ImageResources.DateFix_Apply_32x32();
        this._runIconButton.Location = new System.Drawing.Point(283, 2);
        this._runIconButton.Name = "_runIconButton";
        this._runIconButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this._runIconButton.Size = new System.Drawing.Size(32, 32);
        this._runIconButton.SkinPath = "controls\\DateFixerApplyButton";
        this._runIconButton.TabIndex = 0;
        this._runIconButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.toolTip1.SetToolTip(this._runIconButton, "Apply");
        this._runIconButton.Click += new System.EventHandler(this.IconButtonClicked);
        // 
        // _monthYearHostedPanels
        // 
        this._monthYearHostedPanels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this._monthYearHostedPanels.Controls.Add(this._dateOnlyPanel);
        this._monthYearHostedPanels.Controls.Add(this._dateTimePanel);
        this._monthYearHostedPanels.Location = new System.Drawing.Point(0, 23);
        this._monthYearHostedPanels.Name = "_monthYearHostedPanels";
        this._monthYearHostedPanels.SelectedIndex = 0;
        this._monthYearHostedPanels.SelectedPanel = this._dateOnlyPanel;
        this._monthYearHostedPanels.Size = new System.Drawing.Size(314, 28);
        this._monthYearHostedPanels.TabIndex = 1;
        this.toolTip1.SetToolTip(this._monthYearHostedPanels, "");
        // 
        // _dateOnlyPanel
        // 
        this._dateOnlyPanel.Controls.Add(this._originalLabel);
        this._dateOnlyPanel.Controls.Add(this._originalDateTaken);
        this._dateOnlyPanel.Controls.Add(this._originalTimePicer);
        this._dateOnlyPanel.Controls.Add(this._originalDateTimeLabel);
        this._dateOnlyPanel.Image = null;
        this._dateOnlyPanel.Location = new System.Drawing.Point(0, 0);
        this._dateOnlyPanel.Name = "_dateOnlyPanel";
        this._dateOnlyPanel.Size = new System.Drawing.Size(314, 28);
        this._dateOnlyPanel.TabFontColor = System.Drawing.Color.Empty;
        this.toolTip1.SetToolTip(this._dateOnlyPanel, "");
        // 
        // _dateTimePanel
        // 
        this._dateTimePanel.Controls.Add(this._lastMonthYearTextBox);
        this._dateTimePanel.Controls.Add(this._lastMonthLabel);
        this._dateTimePanel.Controls.Add(this._lastMonthCombo);
        this._dateTimePanel.Controls.Add(this._lastMonthTextLabel);
        this._dateTimePanel.Image = null;
        this._dateTimePanel.Location = new System.Drawing.Point(0, 0);
        this._dateTimePanel.Name = "_dateTimePanel";
        this._dateTimePanel.Size = new System.Drawing.Size(314, 28);
        this._dateTimePanel.TabFontColor = System.Drawing.Color.Empty;
        this.toolTip1.SetToolTip(this._dateTimePanel, "");
        // 
        // _lastMonthYearTextBox
        // 
        this._lastMonthYearTextBox.Location = new System.Drawing.Point(207, 3);
        this._lastMonthYearTextBox.Name = "_lastMonthYearTextBox";
        this._lastMonthYearTextBox.Size = new System.Drawing.Size(40, 21);
        this._lastMonthYearTextBox.TabIndex = 3;
        this._lastMonthYearTextBox.Text = "2000";
        this._lastMonthYearTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.toolTip1.SetToolTip(this._lastMonthYearTextBox, "");
        this._lastMonthYearTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingYearTextBox);
        // 
        // _lastMonthLabel
        // 
        this._lastMonthLabel.AutoSize = true;
        this._lastMonthLabel.Location = new System.Drawing.Point(169, 7);
        this._lastMonthLabel.Name = "_lastMonthLabel";
        this._lastMonthLabel.Size = new System.Drawing.Size(33, 13);
        this._lastMonthLabel.TabIndex = 2;
        this._lastMonthLabel.Text = "Year:";
        this.toolTip1.SetToolTip(this._lastMonthLabel, "");
        // 
        // _lastMonthCombo
        // 
        this._lastMonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._lastMonthCombo.FormattingEnabled = true;
        this._lastMonthCombo.Items.AddRange(new object[] {
        "Jan",
        "Feb",
        "Mar",
        "Apr",
        "May",
        "Jun",
        "Jul",
        "Aug",
        "Sep",
        "Oct",
        "Nov",
        "Dec",
        "Year"});
        this._lastMonthCombo.Location = new System.Drawing.Point(43, 3);
        this._lastMonthCombo.Name = "_lastMonthCombo";
        this._lastMonthCombo.Size = new System.Drawing.Size(113, 21);
        this._lastMonthCombo.TabIndex = 0;
        this.toolTip1.SetToolTip(this._lastMonthCombo, "");
        this._lastMonthCombo.SelectedIndexChanged += new System.EventHandler(this.OnLastMonthComboSelectedIndexChanged);
        // 
        // _lastMonthTextLabel
        // 
        this._lastMonthTextLabel.AutoSize = true;
        this._lastMonthTextLabel.Location = new System.Drawing.Point(3, 7);
        this._lastMonthTextLabel.Name = "_lastMonthTextLabel";
        this._lastMonthTextLabel.Size = new System.Drawing.Size(41, 13);
        this._lastMonthTextLabel.TabIndex = 1;
        this._lastMonthTextLabel.Text = "Month:";
        this.toolTip1.SetToolTip(this._lastMonthTextLabel, "");
        // 
        // _getLastModDate
        // 
        this._getLastModDate.AutoSize = true;
        this._getLastModDate.Location = new System.Drawing.Point(75, 7);
        this._getLastModDate.Name = "_getLastModDate";
        this._getLastModDate.Size = new System.Drawing.Size(88, 13);
        this._getLastModDate.TabIndex = 0;
        this._getLastModDate.TabStop = true;
        this._getLastModDate.Text = "Get EXIF data";
        this.toolTip1.SetToolTip(this._getLastModDate, "");
        this._getLastModDate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClick);
        // 
        // _infoPanel
        // 
        this._infoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this._infoPanel.Controls.Add(this._takenDateTimeLabel);
        this._infoPanel.Controls.Add(this._taken);
        this._infoPanel.Controls.Add(this._takenTimePicer);
        this._infoPanel.Controls.Add(this._takenLabel);
        this._infoPanel.Location = new System.Drawing.Point(0, 94);
        this._infoPanel.Name = "_infoPanel";
        this._infoPanel.Size = new System.Drawing.Size(314, 28);
        this._infoPanel.TabIndex = 2;
        this.toolTip1.SetToolTip(this._infoPanel, "");
        // 
        // _infoLabel
        // 
        this._infoLabel.AutoSize = true;
        this._infoLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this._infoLabel.Location = new System.Drawing.Point(0, 7);
        this._infoLabel.Name = "_infoLabel";
        this._infoLabel.Size = new System.Drawing.Size(72, 13);
        this._infoLabel.TabIndex = 27;
        this._infoLabel.Text = "Photo date:";
        this.toolTip1.SetToolTip(this._infoLabel, "");
        // 
        // _optionLabel
        // 
        this._optionLabel.AutoSize = true;
        this._optionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this._optionLabel.Location = new System.Drawing.Point(0, 78);
        this._optionLabel.Name = "_optionLabel";
        this._optionLabel.Size = new System.Drawing.Size(90, 13);
        this._optionLabel.TabIndex = 27;
        this._optionLabel.Text = "Date granularity:";
        this.toolTip1.SetToolTip(this._optionLabel, "");
        // 
        // Dranefen_DateTakenFixerPluginControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._useOriginalDateCheckBox);
        this.Controls.Add(this._optionLabel);
        this.Controls.Add(this._infoLabel);
        this.Controls.Add(this._infoPanel);
        this.Controls.Add(this._monthYearHostedPanels);
        this.Controls.Add(this._opButtonsPanel);
        this.Controls.Add(this._getLastModDate);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.Name = "Dranefen_DateTakenFixerPluginControl";
        this.Size = new System.Drawing.Size(317, 161);
        this.toolTip1.SetToolTip(this, "");
        this._opButtonsPanel.ResumeLayout(false);
        this._opButtonsPanel.PerformLayout();
        this._monthYearHostedPanels.ResumeLayout(false);
        this._dateOnlyPanel.ResumeLayout(false);
        this._dateOnlyPanel.PerformLayout();
        this._dateTimePanel.ResumeLayout(false);
        this._dateTimePanel.PerformLayout();
        this._infoPanel.ResumeLayout(false);
        this._infoPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// In the designer fields, the _original* controls hold the taken date and the _taken* controls
    /// hold the posted date.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label _originalDateTimeLabel;
    private System.Windows.Forms.DateTimePicker _originalDateTaken;
    private System.Windows.Forms.DateTimePicker _originalTimePicer;
    private System.Windows.Forms.Label _originalLabel;
    private System.Windows.Forms.Label _takenDateTimeLabel;
    private System.Windows.Forms.DateTimePicker _takenTimePicer;
    private System.Windows.Forms.DateTimePicker _taken;
    private System.Windows.Forms.Label _takenLabel;
    private Dranefen.GUI.CheckBox _useOriginalDateCheckBox;
    private System.Windows.Forms.Panel _opButtonsPanel;
    private Dranefen.GUI.PanelsHost _monthYearHostedPanels;
    private Dranefen.GUI.HostedPanel _dateOnlyPanel;
    private Dranefen.GUI.HostedPanel _dateTimePanel;
    /// <summary>
    /// The combo has thirteen items: indexes 0 to 11 are Jan to Dec, and 12 is the year-only entry.
    /// </summary>
    private System.Windows.Forms.ComboBox _lastMonthCombo;
    private System.Windows.Forms.Label _lastMonthTextLabel;
    private System.Windows.Forms.TextBox _lastMonthYearTextBox;
    private System.Windows.Forms.Label _lastMonthLabel;
    private System.Windows.Forms.LinkLabel _getLastModDate;
    private System.Windows.Forms.Panel _infoPanel;
    private System.Windows.Forms.Label _infoLabel;
    private System.Windows.Forms.Label _optionLabel;
    private Dranefen.GUI.Components.ToolTip toolTip1;
    /// <summary>
    /// The apply button is enabled only for the owner with write permission, as set in LoadDates.
    /// </summary>
    private Dranefen.GUI.IconButton _runIconButton;
}
