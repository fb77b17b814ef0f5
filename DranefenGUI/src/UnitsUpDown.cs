/*
 * Provides a numeric entry control paired with a unit drop-down for lengths in inches, cm, mm,
 * points and picas. Value, Minimum, Maximum and Increment are kept in inches. AdjustValue
 * multiplies them by the inches-to-selected-unit rate and pushes the results into the inner
 * NumericUpDown. Edits in the inner control convert back to inches, and changing the drop-down
 * re-runs AdjustValue and raises UnitsChanged. A cancelEvent flag stops the inner control's
 * handlers from reacting while AdjustValue itself rewrites that control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI {
  
  [DefaultProperty("Value")]
  [DefaultEvent("ValueChanged")]
  public sealed class UnitsUpDown : UserControl {		
    
    private Units units = Units.inches;
    /// <summary>
    /// Stored in inches whatever unit is selected; the inner control shows value times the
    /// inches-to-units rate.
    /// </summary>
    private double value;
    /// <summary>
    /// While true, the inner control's ValueChanged and the combo box's SelectedIndexChanged
    /// handlers return at once, and the Value setter raises no ValueChanged.
    /// </summary>
    private bool cancelEvent;
    /// <summary>
    /// Minimum, maximum and increment are kept in inches, like value.
    /// </summary>
    private double min;
    private double max = 100;
    private double inc = 1;
    private EventHandler valueChanged;
    private EventHandler unitsChanged;
    
    public UnitsUpDown() {
      InitializeComponent();
      FillComboBox();
    }
    
    private void CancelEvent() {
      cancelEvent = true;
    }
    
    private void EnableEvent() {
      cancelEvent = false;
    }

    [DefaultValue(typeof(Units), "inches")]
    public Units Units {
      get {
        return units;
      }
      set {
        if (value != units) {
          units = value;
          // The stored unit changes first so AdjustValue converts the inches-based value and
          // limits into it, then the drop-down is brought in line.
          CancelEvent();
          AdjustValue();
          unitsComboBox.SelectedItem = units.ToString();
          OnUnitsChanged(this, EventArgs.Empty);
          EnableEvent();
        }
      }
    }
    
    [DefaultValue(typeof(double), "0")]
    public double Value {
      get {
        return value;
      }
      set {
        if (this.value != value) {
          // A value outside Minimum..Maximum is dropped without error or event, and an equal value
          // does nothing.
          if (value >= min && value <= max) {
            this.value = value;
            AdjustValue();
            if (!cancelEvent) {
              OnValueChanged(this, EventArgs.Empty);
            }
          }
        }
      }
    }
    
    [DefaultValue(typeof(double), "0")]
    public double Minimum {
      get {
        return min;
      }
      set {
        // No check against Maximum or the current value; AdjustValue clamps what the inner control
        // shows.
        this.min = value;
        AdjustValue();
      }
    }
    
    [DefaultValue(typeof(double), "100")]
    public double Maximum {
      get {
        return max;
      }
      set {
        this.max = value;
        AdjustValue();
      }
    }
    
    [DefaultValue(typeof(double), "1")]
    public double Increment {
      get {
        return inc;
      }
      set {
        inc = value;
        AdjustValue();
      }
    }
    
    [DefaultValue(typeof(int), "2")]
    public int DecimalPlaces {
      get {
        return valueUpDown.DecimalPlaces;
      }
      set {
        valueUpDown.DecimalPlaces = value;
      }
    }
    
    /// <summary>
    /// Value converted from inches into the selected unit, e.g. 2 inches with cm selected gives 2 ×
    /// 2.54 = 5.08.
    /// </summary>
    public double ConvertedValue {
      get {
        return Value * GetConvertionRate(Units.inches, this.Units);
      }
    }
    
    private void FillComboBox() {
      string[] names = Enum.GetNames(typeof(Units));
      // Starts at index 1, so the first name in the Units enum never appears in the list.
      for (int i = 1; i < names.Length; i++) {
        unitsComboBox.Items.Add(names[i]);
      }
      unitsComboBox.SelectedIndex = 0;
    }
    
    /// <summary>
    /// Returns the factor that turns an amount in currentUnits into newUnits, e.g. inches to points
    /// gives 72, so 2 in becomes 144 pt. The factors are float literals widened to double.
    /// </summary>
    public static double GetConvertionRate(Units currentUnits, Units newUnits) {
      switch (currentUnits) {
        case Units.inches:
          switch (newUnits) {
            case Units.cm: return 2.540000f;
            case Units.mm: return 25.40000f;
            case Units.points: return 72f;
            case Units.picas: return 6f;
          }
          break;
        case Units.cm:
          switch (newUnits) {
            case Units.inches: return 0.3937007f;
            case Units.mm: return 10f;
            case Units.points: return 28.34645f;
            case Units.picas: return 2.362205f;
          }
          break;
        case Units.mm:
          switch (newUnits) {
            case Units.inches: return 0.03937007f;
            case Units.cm: return 0.1000000f;
            case Units.points: return 2.834645f;
            case Units.picas: return 0.2362205f;
          }
          break;
        case Units.points:
          switch (newUnits) {
            case Units.inches: return 0.01388888f;
            case Units.cm: return 0.03527777f;
            case Units.mm: return 0.3527777f;
            case Units.picas: return 0.08333333f;
          }
          break;
        case Units.picas:
          switch (newUnits) {
            case Units.inches: return 0.1666666f;
            case Units.cm: return 0.4233333f;
            case Units.mm: return 4.233333f;
            case Units.points: return 12f;
          }
          break;
      }
      // The same unit on both sides, or a pair not listed, falls through to a factor of 1.
      return 1f;
    }
    
    private void AdjustValue() {
    	// In the designer nothing is pushed to the inner control.
    	if (DesignMode) return;
      // With the default limits 0..100 inches, increment 1 and cm selected, the inner control gets
      // Minimum 0, Maximum 254 and Increment 2.54.
      double rate = GetConvertionRate(Units.inches, units);
      // Rewriting Minimum, Maximum and Value below can raise the inner ValueChanged; the flag
      // keeps that handler from converting back into value and raising ValueChanged.
      CancelEvent();
      valueUpDown.Minimum = (decimal)(min * rate);
      valueUpDown.Maximum = (decimal)(max * rate);
      valueUpDown.Increment = (decimal)(inc * rate);
      decimal newValue = (decimal)(value * rate);
      // Both limits are clamped here, so the value stays within the Minimum and Maximum of the
      // inner control after a limit change.
      if (newValue < valueUpDown.Minimum) {
        valueUpDown.Value = valueUpDown.Minimum;
      }
      else if (newValue <= valueUpDown.Maximum) {
        valueUpDown.Value = newValue;
      }
      else {
        valueUpDown.Value = valueUpDown.Maximum;
      }
      EnableEvent();
    }
    
    public int GetValueInPixels(float dpi) {
      // Value is in inches, so multiplying by dots per inch gives pixels, truncated toward zero:
      // 1.5 in at 96 dpi gives 144.
      return (int)(value * dpi);
    }
    
    #region Events
    
    /// <summary>
    /// Handlers are kept in the private delegate valueChanged, which OnValueChanged invokes.
    /// </summary>
    public event EventHandler ValueChanged {
      add { valueChanged += value; }
      remove { valueChanged -= value; }
    }
    
    // Invoke the ValueChanged event; called whenever value is changed.
    private void OnValueChanged(object sender, EventArgs e) {
      if (valueChanged != null) {
        valueChanged(sender, e);
      }
    }
    
    public event EventHandler UnitsChanged {
      add { unitsChanged += value; }
      remove { unitsChanged -= value; }
    }
    
    // Invoke the UnitsChanged event; called whenever the measurement unit is changed.
    private void OnUnitsChanged(object sender, EventArgs e) {
      if (unitsChanged != null) {
        unitsChanged(sender, e);
      }
    }
    #endregion
    #region UnitsUpDown Designer code
    
    private IContainer components;
    private NumericUpDown valueUpDown;
    private ComboBox unitsComboBox;
    
    ///// <summary>
    ///// Clean up any resources being used.
    ///// </summary>
    protected override void Dispose(bool disposing) {
      // Only an explicit Dispose releases the designer container; finalization goes straight to
      // the base class.
      if (disposing) {
	      if (components != null) {
	        components.Dispose();
	      }
	    }
      base.Dispose(disposing);
    }
    
    #region Designer generated code

    ///<summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    ///</summary>
    private void InitializeComponent() {
      this.valueUpDown = new NumericUpDown();
      this.unitsComboBox = new ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.valueUpDown)).BeginInit();
      this.SuspendLayout();
      // 
      // valueUpDown
      // 
      this.valueUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
      this.valueUpDown.DecimalPlaces = 2;
      this.valueUpDown.Location = new System.Drawing.Point(0, 1);
      this.valueUpDown.Name = "valueUpDown";
      this.valueUpDown.Size = new System.Drawing.Size(143, 20);
      this.valueUpDown.TabIndex = 0;
      this.valueUpDown.ThousandsSeparator = true;
      this.valueUpDown.ValueChanged += delegate(object sender, EventArgs e) {
        if (cancelEvent) return;
        value = (double)valueUpDown.Value * GetConvertionRate(units, Units.inches);
        OnValueChanged(this, EventArgs.Empty);
      };
      // 
      // unitsComboBox
      // 
      this.unitsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.unitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.unitsComboBox.FormattingEnabled = true;
      this.unitsComboBox.Location = new System.Drawing.Point(149, 1);
      this.unitsComboBox.Name = "unitsComboBox";
      this.unitsComboBox.Size = new System.Drawing.Size(64, 22);
      this.unitsComboBox.TabIndex = 1;
      this.unitsComboBox.SelectedIndexChanged += delegate(object sender, EventArgs e) {
        if (cancelEvent) return;
        Units newUnits = (Units)Enum.Parse(typeof(Units), unitsComboBox.SelectedItem.ToString());
        units = newUnits;
        AdjustValue();
        OnUnitsChanged(this, EventArgs.Empty);
      };
      // 
      // UnitsUpDown
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.valueUpDown);
      this.Controls.Add(this.unitsComboBox);
      this.Margin = new System.Windows.Forms.Padding(1);
      this.Name = "UnitsUpDown";
      this.Size = new System.Drawing.Size(216, 23);
      ((System.ComponentModel.ISupportInitialize)(this.valueUpDown)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
    #endregion
  }
}
