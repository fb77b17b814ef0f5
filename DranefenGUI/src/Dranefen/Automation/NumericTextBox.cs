/*
 * A TextBox that accepts only text which parses to a number between minimum and maximum, either a
 * whole number or a floating-point one depending on allowFloatingPoint. Typed characters and
 * pastes are merged into the current text at the selection by MergeText and checked by TryParse,
 * which also stores the parsed number in val. Arrow keys step by smallChange and the mouse wheel
 * by largeChange, both through the Value setter. Validating fills blank input with a default and
 * keeps focus until the text parses.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Dranefen.Automation
{
  public sealed class NumericTextBox : TextBox
  {
    #region fields
    /// <summary>
    /// Set only while OnValidating rewrites and checks Text; OnKeyPress skips its filtering while
    /// it is true.
    /// </summary>
    private bool isReady;

    private bool allowFloatingPoint;
    private double maximum = 100;
    private double minimum;
    private double largeChange = 1;
    private double smallChange = 0.1;
    /// <summary>
    /// Last accepted number, written both by the Value setter and by TryParse.
    /// </summary>
    private double val;

    private int WM_PASTE = 0x0302;
    #endregion

    public NumericTextBox(bool allowFloatingPoint)
    {
      this.allowFloatingPoint = allowFloatingPoint;
    }

    public NumericTextBox(bool allowFloatingPoint, double minimum, double maximum)
    {
      this.allowFloatingPoint = allowFloatingPoint;
      this.minimum = minimum;
      this.maximum = maximum;
    }

    #region properties
    [DefaultValue(false)]
    public bool AllowFloatingPoint
    {
      get { return allowFloatingPoint; }
      set { allowFloatingPoint = value; }
    }

    [DefaultValue(0)]
    public double Minimum
    {
      get { return minimum; }
      set
      {
        minimum = value;
      }
    }

    [DefaultValue(100)]
    public double Maximum
    {
      get { return maximum; }
      set
      {
        maximum = value;
      }
    }

    public double LargeChnage
    {
      get { return largeChange; }
      set { largeChange = value; }
    }

    public double SmallChange
    {
      get { return smallChange; }
      set { smallChange = value; }
    }

    public double Value
    {
      get { return val; }
      set
      {
        // Out-of-range or unchanged values are silently ignored; with maximum 100, val 99.95 plus
        // 0.1 gives 100.05, so val stays 99.95.
        if (value != val && value >= minimum && value <= maximum)
        {
          val = value;
          Text = val.ToString();
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public override string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        base.Text = value;
      }
    }
    #endregion

    #region methods
    protected override void WndProc(ref Message m)
    {
      // paste event intercept
      if (m.Msg == WM_PASTE)
      {
        // If the clipboard holds no string, text is null and MergeText returns the current Text,
        // so the paste is allowed whenever the current text parses.
        IDataObject iData = Clipboard.GetDataObject();
        string text = (string)iData.GetData(typeof(string));
        if (!TryParse(MergeText(text)))
        {
          //interception -> drop the msg
          m.Result = (IntPtr)0;
          // The message never reaches the base control, so the paste does not happen.
          return;
        }
      }

      base.WndProc(ref m);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);

      // Backspace and other control characters pass unchecked, as do keys pressed with Control
      // alone held.
      if (!isReady && ModifierKeys != Keys.Control && !Char.IsControl(e.KeyChar))
      {
        char c = e.KeyChar;
        // With text "12" and the caret at the end, typing "a" gives "12a", which fails to parse,
        // so the character is dropped.
        if (!TryParse(MergeText(c.ToString())))
          e.Handled = true;
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Up:
          // In integer mode Math.Ceiling(5 + 0.1) is 6, so each step is a whole 1.
          Value = allowFloatingPoint ? Value + smallChange : Math.Ceiling(Value + smallChange);
          break;

        case Keys.Down:
          // In integer mode Math.Floor(5 - 0.1) is 4.
          Value = allowFloatingPoint ? Value - smallChange : Math.Floor(Value - smallChange);
          break;
        case Keys.Right:
          break;
      }
      base.OnKeyDown(e);
    }

    protected override void OnValidating(CancelEventArgs e)
    {
      base.OnValidating(e);
      if (!isReady)
      {
        string NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        string NegativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        isReady = true;

        // A blank entry, or one holding only the separator or sign, becomes max(0, minimum):
        // minimum -10 gives "0", minimum 5 gives "5".
        if (Text.Length == 0 || Text == NumberDecimalSeparator || Text == NegativeSign)
          Text = Math.Max(0, minimum).ToString();

        // Cancelling keeps focus in the box while the text is invalid or out of range.
        e.Cancel = !TryParse(Text);
        isReady = false;
      }
    }

    // mouse wheel event
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      int dir;

      // Only the sign of Delta is used, so each wheel event moves by exactly one largeChange.
      if (e.Delta > 0)

        dir = 1;
      else
        dir = -1;
      Value = Value + largeChange * dir;
      base.OnMouseWheel(e);
    }
   
    private string MergeText(string text)
    {
      if (!string.IsNullOrEmpty(text))
      {
        // "1234" with selection start 1 and length 2, merged with "9", gives "194".
        string str = Text.Remove(this.SelectionStart, this.SelectionLength);
        return str.Insert(this.SelectionStart, text);
      }
      else
        return Text;
    }

    private bool TryParse(string str)
    {
      string NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
      string NegativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;

      // Empty text, or a lone negative sign when negatives are allowed, counts as valid partial
      // input and sets val to 0 without a range check.
      if (String.IsNullOrEmpty(str) || (str == NegativeSign && minimum < 0))
      {
        val = 0;
        return true;
      }
      else
      {
        try
        {
          if (allowFloatingPoint)
          {
            if (str == NumberDecimalSeparator)
            {
              val = 0;
              return true;
            }
            // Parsing uses the current culture; malformed text or overflow throws and is turned
            // into false below.
            double n = Double.Parse(str);
            if (n >= minimum && n <= maximum)
            {
              val = n;
              return true;
            }
            else
              return false;
          }
          else
          {
            // Int64.Parse rejects a decimal separator, so integer mode refuses fractional input.
            long n = Int64.Parse(str);
            if (n >= minimum && n <= maximum)
            {
              val = n;
              return true;
            }
            else
              return false;
          }
        }
        catch (System.Exception)
        {
          return false;
        }
      }

    }



    #endregion


  }
}
