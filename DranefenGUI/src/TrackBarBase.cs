#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Dranefen.General;

#endregion

namespace Dranefen.GUI {

  /// <summary>
  ///   TrackBar control base
  /// </summary>
  [ToolboxItem(false), DefaultEvent("ValueChanged")]
  public class TrackBarBase : BaseControl
  {
    #region Variables

      /// <summary>
      ///   Determines control button position(near/center/far)
      /// </summary>
      private ControlButtonPositions m_ControlButtonPosition;

      /// <summary>
      ///   See Minimum property for description.
      /// </summary>
      private int m_Minimum;

      /// <summary>
      ///   See Value property for description.
      /// </summary>
      private int m_Value;

      /// <summary>
      ///   Custom values to be displayed
      /// </summary>
      private string[] m_CustomValues;

      /// <summary>
      ///   Image list for bmp-style rulers
      /// </summary>
      private ImagesList m_ImageList;

      #region Inherited

        /// <summary>
        ///   Path of near button image
        /// </summary>
        protected string ButtonNearPath;

        /// <summary>
        ///   Path of center button image
        /// </summary>
        protected string ButtonCenterPath;

        /// <summary>
        ///   Path of far button image
        /// </summary>
        protected string ButtonFarPath;

        /// <summary>
        ///   Control button
        /// </summary>
        protected Button ControlButton = new Button();

        /// <summary>
        ///   Control button position bounds(where ticks are not displayed)
        /// </summary>
        public TrackBounds ControlButtonBounds;

        /// <summary>
        ///   Position of mouse down
        /// </summary>
        protected Point MouseStartPosition;

        /// <summary>
        ///   Position of color rectangle.
        /// </summary>
        protected Point BackColorPosition = new Point(1, 1);

        /// <summary>
        ///   Timer used for (mouse) down events.
        /// </summary>
        protected Timer MouseDownTimer = new Timer();

        /// <summary>
        ///   Timer used to delay mouse down events.
        /// </summary>
        protected Timer MouseDownDelayTimer = new Timer();

        /// <summary>
        ///   Delay(interval) before repeated mouse down events start
        /// </summary>
        public int MouseDownDelay = 500;

        /// <summary>
        ///   Bitmap of ruler(s)
        /// </summary>
        protected Bitmap RulersBitmap;

        /// <summary>
        ///   Image displayed from near-side button to center button
        /// </summary>
        protected Bitmap TrackNearBitmap;

        /// <summary>
        ///   Image displayed from center button to far button
        /// </summary>
        protected Bitmap TrackCenterBitmap;

        /// <summary>
        ///   Image displayed from far button to near-side button
        /// </summary>
        protected Bitmap TrackFarBitmap;

        /// <summary>
        ///   Event args related to last mouse down event.
        /// </summary>
        protected MouseEventArgs MouseDownEventArgs;

        /// <summary>
        ///   Direction in which last mouse down occured.
        /// </summary>
        protected ControlButtonPositions MouseDownDirection;

        /// <summary>
        ///   Indicates wheter mouse is still pressed down
        /// </summary> 
        protected bool m_Moving = false;
      #endregion

      #region Appearance
        /// <summary>
        ///   Number of values/lines to be add/sub when using large change
        /// </summary>
        private int m_LargeChange = 5;

        /// <summary>
        ///   Thickness of line rulers
        /// </summary>
        private byte m_LineRulerThickness = 1;

        /// <summary>
        ///   Maximum possible track value
        /// </summary>
        private int m_Maximum = 10;

        /// <summary>
        ///   Color of values and rulers
        /// </summary>
        private Color m_RulersColor = Color.Empty;

        /// <summary>
        ///   Rulers type
        /// </summary>
        private RulerTypes m_RulersType = RulerTypes.Values;

        /// <summary>
        ///   Value in format of values that should be displayed
        /// </summary>
        private string m_ValuesFormat = "{0}";

      #endregion
      #region Other

        /// <summary>
        ///   If true, ValueChanged on mouse up AND value changed is raised on mouse move
        /// </summary>
        private bool m_RaiseValueChangedOnMouseMove = true;
      #endregion
    #endregion

    #region Public functions
      /// <summary>
      ///   Constructs new track bar
      /// </summary>
      public TrackBarBase()
      {
        ShowText = false;

        ControlButton.MouseDown += ControlButton_MouseDown;
        ControlButton.MouseMove += ControlButton_MouseMove;
        ControlButton.MouseUp += ControlButton_MouseUp;

        ControlButton.KeyDown += ControlButton_KeyDown;
        ControlButton.KeyUp += ControlButton_KeyUp;

        // At construction no skin has been read, so the paths are still null. LoadSkin calls
        // ChangeButton again after the skin data is parsed.
        ChangeButton();
        // The button is a child control, so its mouse and key events come from the button itself
        // and are forwarded through the handlers above.
        Controls.Add(ControlButton);

        // Intervals are read once here. Later changes to MouseDownDelay or to the system keyboard
        // speed do not reach the timers.
        MouseDownTimer.Interval = MouseDownSpeed;
        MouseDownDelayTimer.Interval = MouseDownDelay;

        MouseDownTimer.Tick += MouseDownTimerTick;
        MouseDownDelayTimer.Tick += MouseDownDelayTimerTick;
      }
    #endregion

    #region Properties

      #region Appearance
        /// <summary>
        ///   Defines custom values to be displayed if RulersType is set to CustomValues
        /// </summary>
        public string[] CustomValues
        {
          get { return m_CustomValues; }
          set
          {
            m_CustomValues = value;
            // Rulers are pre-rendered into RulersBitmap, so a new list takes effect only after the
            // rebuild here.
            CreateRulersBitmap();
            Invalidate();
          }
        }


        /// <summary>
        ///   Gets or sets image list for bmp-style rulers
        /// </summary>
        public ImagesList ImageList
        {
          get { return m_ImageList; }
          set
          {
            m_ImageList = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Down key speed(interval)
        /// </summary>
        public int MouseDownSpeed
        {
          get
          {
            // A non-positive system setting falls back to 30 for the repeat interval.
            int Speed = SystemInformation.KeyboardSpeed;
            if ( Speed > 0 )
              return Speed;
            else
              return 30;
          }
        }

        /// <summary>
        ///   Gets or sets the track value.
        /// </summary>
        [DefaultValue(0)]
        public int Value
        {
          get { return m_Value; }
          set
          {
            int DestinationValue = value;

            // Clamp into [Minimum, Maximum] before comparing. With Minimum 0 and Maximum 10,
            // setting 15 stores 10, and if the value is already 10 no event is raised and the
            // button does not move.
            if ( DestinationValue < Minimum )
              DestinationValue = Minimum;
            else if ( DestinationValue > Maximum )
              DestinationValue = Maximum;

            if ( m_Value != DestinationValue )
            {
              m_Value = DestinationValue;
              RepositionControlButton();

              // While the button is held (m_Moving) and RaiseValueChangedOnMouseMove is false, the
              // event is held back here. ControlButton_MouseUp raises it once on release instead.
              if ( RaiseValueChangedOnMouseMove || !m_Moving )
                OnValueChanged(this, EventArgs.Empty);
            }
          }
        }

        /// <summary>
        ///   Gets or sets number of values/lines to be add/sub when using large change
        /// </summary>
        [DefaultValue(5)]
        public int LargeChange
        {
          get { return m_LargeChange; }
          // Stored without range checks; any interpretation is left to the users of the value.
          set { m_LargeChange = value; }
        }

        /// <summary>
        ///   Gets or sets num of lines used to display rulers(if RulersType is set to Lines)
        /// </summary>
        [DefaultValue(1)]
        public byte LineRulerThickness
        {
          get { return m_LineRulerThickness; }
          set
          {
            // Equal values return early to avoid rebuilding the bitmap needlessly.
            if ( m_LineRulerThickness == value )
              return;

            m_LineRulerThickness = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets max value of track.
        /// </summary>
        [DefaultValue(10)]
        public int Maximum
        {
          get { return m_Maximum; }
          set
          {
            // Values at or below Minimum are silently ignored, so Maximum always stays above
            // Minimum. To move the whole range upward, set Maximum before Minimum.
            if ( value <= Minimum || value == m_Maximum )
              return;

            m_Maximum = value;

            // Shrinking the range pulls Value in through its setter, which repositions the button
            // and may raise ValueChanged.
            if ( Value > m_Maximum )
              Value = m_Maximum;

            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets the minimum value of track.
        /// </summary>
        [DefaultValue(0)]
        public int Minimum
        {
          get { return m_Minimum; }
          set
          {
            // Values at or above Maximum are silently ignored. To move the whole range downward,
            // set Minimum before Maximum.
            if ( value >= Maximum || value == m_Minimum )
              return;

            m_Minimum = value;

            // Raising Minimum pushes Value up through its setter, with the same repositioning and
            // event as a normal assignment.
            if ( Value < m_Minimum )
              Value = m_Minimum;

            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets current track value as string
        /// </summary>
        public override string Text
        {
          get
          {
            // The text always reflects Value and is read-only; CustomValue gives the formatted
            // custom label instead.
            return m_Value.ToString();
          }
        }

        /// <summary>
        ///   Gets or sets the control button position.
        /// </summary>
        [DefaultValue(ControlButtonPositions.Near)]
        public ControlButtonPositions ControlButtonPosition
        {
          get { return m_ControlButtonPosition; }
          set
          {
            if ( m_ControlButtonPosition == value )
              return;

            m_ControlButtonPosition = value;
            // The skin image, and so the button size, must change before repositioning, because
            // the position is computed from the button's dimensions.
            ChangeButton();
            RepositionControlButton();

            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets color of rulers and values.
        /// </summary>
        [DefaultValue(typeof (Color), "")]
        public Color RulersColor
        {
          get
          {
            // Color.Empty means "not set", so rulers follow ForeColor until an explicit color is
            // given.
            return m_RulersColor == Color.Empty ? ForeColor : m_RulersColor;
          }
          set
          {
            if ( m_RulersColor == value )
              return;

            m_RulersColor = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets rulers type.
        /// </summary>
        [DefaultValue(RulerTypes.Values)]
        public TrackBarBase.RulerTypes RulersType
        {
          get { return m_RulersType; }
          set
          {
            if ( m_RulersType == value )
              return;

            // CustomValues must be assigned before switching to CustomValues rulers; otherwise the
            // request is dropped and the old type stays.
            if ( value == RulerTypes.CustomValues && CustomValues == null )
              return;

            m_RulersType = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets value format.
        /// </summary>
        public string ValuesFormat
        {
          get { return m_ValuesFormat; }
          set
          {
            if ( m_ValuesFormat == value )
              return;

            m_ValuesFormat = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether shadow is enabled.
        /// </summary>
        public override ExpandedBoolean ShadowEnabled
        {
          get { return base.ShadowEnabled; }
          set
          {
            if ( ShadowEnabled != value )
            {
              base.ShadowEnabled = value;
              // Shadow settings are baked into the ruler bitmap, so any change rebuilds it.
              CreateRulersBitmap();
              Invalidate();
            }
          }
        }

        /// <summary>
        ///   Gets or sets the shadow offset.
        /// </summary>
        public override Point ShadowOffset
        {
          get { return base.ShadowOffset; }
          set
          {
            if ( value == base.ShadowOffset )
              return;
            base.ShadowOffset = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets the color of the shadow.
        /// </summary>
        public override Color ShadowColor
        {
          get { return base.ShadowColor; }
          set
          {
            if ( value == base.ShadowColor )
              return;
            base.ShadowColor = value;
            CreateRulersBitmap();
            Invalidate();
          }
        }

        /// <summary>
        ///   Gets or sets the font.
        /// </summary>
        public override Font Font
        {
          get { return base.Font; }
          set
          {
            if ( value == base.Font )
              return;
            base.Font = value;
            // Ruler text is pre-rendered, so a font change needs a new bitmap.
            CreateRulersBitmap();
            Invalidate();
          }
        }
      #endregion
      #region Other

        /// <summary>
        ///   If true, ValueChanged is raised on mouse-up AND on mouse-move, otherwise onyl on mouse-up
        /// </summary>
        [DefaultValue(true)]
        public bool RaiseValueChangedOnMouseMove
        {
          get { return m_RaiseValueChangedOnMouseMove; }
          set { m_RaiseValueChangedOnMouseMove = value; }
        }

        /// <summary>
        ///   Gets current value in custom format
        /// </summary>
        [Browsable(false)]
        public string CustomValue
        {
          // Uses the current Value as index, with the same Minimum offset and bounds rules as
          // GetCustomValue.
          get { return GetCustomValue(Value); }
        }

      #endregion
    #endregion

    #region Protected functions

    /// <summary>
    ///   Updates control button to reflect new ControlButtonPosition value
    /// </summary>
    protected void ChangeButton()
    {
      ControlButton.SkinType = SkinType.Custom;
      switch ( ControlButtonPosition )
      {
        case ControlButtonPositions.Near:
          ControlButton.SkinPath = ButtonNearPath;
          break;
        case ControlButtonPositions.Center:
          ControlButton.SkinPath = ButtonCenterPath;
          break;
        case ControlButtonPositions.Far:
          ControlButton.SkinPath = ButtonFarPath;
          break;
      }
      // The button takes the size of its skin image. An enum value outside Near/Center/Far leaves
      // the previous SkinPath in place.
      ControlButton.Size = ControlButton.GetImageSize();
      ControlButton.BackColor = Color.Transparent;
    }

    /// <summary>
    ///   Raises KeyDown event
    /// </summary>
    protected virtual void ControlButton_KeyDown(object sender, KeyEventArgs e)
    {
      // Sender stays the inner button, because the key events are forwarded as received.
      OnKeyDown(sender, e);
    }

    /// <summary>
    ///   Raises KeyUp event
    /// </summary>
    protected virtual void ControlButton_KeyUp(object sender, KeyEventArgs e)
    {
      OnKeyUp(sender, e);
    }

    /// <summary>
    ///   Raises ControlButtonMouseDown eveent
    /// </summary>
    protected virtual void ControlButton_MouseDown(object sender, MouseEventArgs e)
    {
      //Moving button
      m_Moving = true;
      // This location is relative to the button, not to the track control.
      MouseStartPosition = e.Location;

      // Sender is reported as the track control, not the inner button.
      OnControlButtonMouseDown(this, e);
    }

    /// <summary>
    ///   Handles mouse move over control button.
    /// </summary>
    protected virtual void ControlButton_MouseMove(object sender, MouseEventArgs e)
    {}

    /// <summary>
    ///   Raises ControlButtonMouseUp event.
    /// </summary>
    protected virtual void ControlButton_MouseUp(object sender, MouseEventArgs e)
    {
      m_Moving = false;

      // With mouse-move notifications off, ValueChanged fires on every release, even when the drag
      // left the value unchanged. Sender here is the button, not this control.
      if ( !RaiseValueChangedOnMouseMove )
        OnValueChanged(sender, e);

      // The ControlButtonMouseUp event is raised after m_Moving is cleared, so handlers see the
      // control as no longer dragging.
      OnControlButtonMouseUp(this, e);
    }

    /// <summary>
    ///   Create rulers bitmap
    /// </summary>
    protected virtual void CreateRulersBitmap()
    {}

    /// <summary>
    ///   Raised every time MouseDownTimer interval ends
    /// </summary>
    protected virtual void DoMouseDown(MouseEventArgs mevent)
    {}

    /// <summary>
    ///   Raised everytime MouseDownDelayTimer interval ends
    /// </summary>
    protected void MouseDownDelayTimerTick(object sender, EventArgs e)
    {
      // Repeating only starts once a mouse-down has recorded its arguments. The repeat timer then
      // calls DoMouseDown with those stored arguments on every tick.
      if ( MouseDownEventArgs != null )
        MouseDownTimer.Start();
    }

    /// <summary>
    ///   Raised everytime MouseDownTimer interval ends
    /// </summary>
    protected void MouseDownTimerTick(object sender, EventArgs e)
    {
      // MouseDownEventArgs is the one captured at press time, so each repeat reuses the original
      // location and button.
      DoMouseDown(MouseDownEventArgs);
    }

    /// <summary>
    ///   Raises OnBackColorChanged event
    /// </summary>
    protected override void OnBackColorChanged(EventArgs e)
    {
      base.OnBackColorChanged(e);
    }

    /// <summary>
    ///   Raises OnPaint event
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent)
    {
      base.OnPaint(pevent);

      // The ruler bitmap is drawn at the control's top-left at its own pixel size, so it must be
      // built to match the current control size.
      if ( RulersBitmap != null )
        pevent.Graphics.DrawImageUnscaled(RulersBitmap, new Point());
    }

    /// <summary>
    ///   Raises OnResize event
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      // Layout and ruler bitmap are rebuilt before base.OnResize raises Resize, so handlers
      // already see the new button position.
      RepositionControlButton();
      CreateRulersBitmap();
      base.OnResize(e);
    }

    /// <summary>
    ///   Reads button related data from skin file
    /// </summary>
    protected void ReadButtonData(XmlNode buttonData)
    {
      for ( XmlNode node = buttonData.FirstChild; node != null; node = node.NextSibling )
      {
        string skinProperty = node.Name;

        switch ( skinProperty )
        {
          case "ButtonImageNearPath":
            ButtonNearPath = node.InnerText;
            break;
          case "ButtonImageCenterPath":
            ButtonCenterPath = node.InnerText;
            break;
          case "ButtonImageFarPath":
            ButtonFarPath = node.InnerText;
            break;
          case "RulersColor":
            RulersColor = Conversions.ParseColor(node.InnerText);
            break;
          case "RulersType":
            // Only "Lines" is recognised from skin data; any other text, including "CustomValues"
            // or "ImageList", selects Values.
            switch ( node.InnerText )
            {
              case "Lines":
                RulersType = RulerTypes.Lines;
                break;
              default:
                RulersType = RulerTypes.Values;
                break;
            }
            break;
          case "LineRulerThickness":
            // byte.Parse throws on text that is not a number from 0 to 255, and that exception
            // aborts the rest of the skin read.
            LineRulerThickness = byte.Parse(node.InnerText);
            break;
          case "ControlButtonBounds":
            {
              // The point packs two bounds: X becomes Near and Y becomes Far. For example, a point
              // of (4, 6) gives Near 4 and Far 6.
              Point buttonBounds = Conversions.ParsePoint(node.InnerText);
              ControlButtonBounds.Near = buttonBounds.X;
              ControlButtonBounds.Far = buttonBounds.Y;
              break;
            }
        }
      }
    }

    /// <summary>
    ///   Reads type related data from skin file
    /// </summary>
    protected override void ReadTypeData(XmlNode typeData)
    {
      for ( XmlNode node = typeData.FirstChild; node != null; node = node.NextSibling )
      {
        string skinGroup = node.Name;

        switch ( skinGroup )
        {
          case "Button":
            ReadButtonData(node);
            break;
          case "Colors":
            // The "Colors" node gives the position used for the background color, not a color
            // value.
            BackColorPosition = Conversions.ParsePoint(node.InnerText);
            break;
          case "Track":
            ReadTrackData(node);
            break;
        }
      }
    }

    /// <summary>
    ///   Reads track related data from skin file
    /// </summary>
    protected void ReadTrackData(XmlNode trackNode)
    {
      for ( XmlNode node = trackNode.FirstChild; node != null; node = node.NextSibling )
      {
        string skinProperty = node.Name;

        switch ( skinProperty )
        {
          case "TrackImageNear":
            // Each track image is cut from the shared skin bitmap using the rectangle given in the
            // node.
            TrackNearBitmap = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(node.InnerText), new Point());
            break;
          case "TrackImageCenter":
            TrackCenterBitmap = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(node.InnerText), new Point());
            break;
          case "TrackImageFar":
            TrackFarBitmap = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(node.InnerText), new Point());
            break;
        }
      }
    }

    /// <summary>
    ///   Repositions control button based on value and its dimensions
    /// </summary>
    protected virtual void RepositionControlButton()
    {}

    /// <summary>
    ///   Loads skins
    /// </summary>
    public override void LoadSkin()
    {
      base.LoadSkin();
      // The button needs its skin paths applied again once the base has loaded the skin.
      if ( ControlButton != null )
        ChangeButton();
    }

    /// <summary>
    ///   Returns custom value at index
    /// </summary>
    protected string GetCustomValue(int index)
    {
      // The index is shifted by Minimum. With Minimum 2 and index 5 this reads CustomValues[3]. If
      // the array has only 3 entries, an empty string is returned instead of throwing. The entry
      // is passed through ValuesFormat, so a format such as "{0} dB" decorates every label.
      if ( CustomValues != null && index - Minimum < CustomValues.Length )
        return String.Format(ValuesFormat, CustomValues[index - Minimum]);
      else
        return String.Empty;
    }

    /// <summary>
    ///   Gets image at index
    /// </summary>
    protected Bitmap GetImage(int index)
    {
      // Same Minimum offset as GetCustomValue. Indexes past the end of the list yield null rather
      // than an image.
      if ( index - Minimum < ImageList.Images.Length )
        return ImageList.Images[index - Minimum].Image;
      else
        return null;
    }

    /// <summary>
    ///   Disposes control and its resources
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The control disposes every bitmap, both timers and the assigned ImageList, so an ImageList
      // given to it must not be reused after the control is disposed. This runs whether or not
      // disposing is true.
      Memory.DisposeObject(RulersBitmap);
      Memory.DisposeObject(TrackNearBitmap);
      Memory.DisposeObject(TrackCenterBitmap);
      Memory.DisposeObject(TrackFarBitmap);
      Memory.DisposeObject(MouseDownTimer);
      Memory.DisposeObject(MouseDownDelayTimer);
      Memory.DisposeObject(m_ImageList);
      m_CustomValues = null;

      base.Dispose(disposing);
    }

    #endregion

    #region Events

      #region Self

        #region ValueChanged

          /// <summary>
          ///   Raised when track value is changed(either by user or by set_Value)
          /// </summary>
          public event ValueChangedHandler ValueChanged;

          /// <summary>
          ///   Represents the method that will handle the ValueChanged event
          /// </summary>
          public delegate void ValueChangedHandler(object sender, EventArgs e);


          /// <summary>
          ///   Raises OnValueChanged event.
          /// </summary>
          protected virtual void OnValueChanged(object sender, EventArgs e)
          {
            // ValueChanged is raised both from the Value setter and from mouse-up, depending on
            // RaiseValueChangedOnMouseMove.
            if ( ValueChanged != null )
              ValueChanged(sender, e);
          }
        #endregion
        #region ControlButtonMouseDown

          /// <summary>
          ///   Represents the method that will handle the ControlButtonMouseDown events
          /// </summary>
          public delegate void ControlButtonMouseDownHandler(object sender, MouseEventArgs e);

          /// <summary>
          ///   Raised when control button is pressed down
          /// </summary>
          public event ControlButtonMouseDownHandler ControlButtonMouseDown;

          /// <summary>
          ///   Raises OnControlButtonMouseDown event
          /// </summary>
          protected virtual void OnControlButtonMouseDown(object sender, MouseEventArgs e)
          {
            if ( ControlButtonMouseDown != null )
              ControlButtonMouseDown(sender, e);
          }
        #endregion
        #region ControlButtonMouseUp

          /// <summary>
          ///   Represents the method that will handle the ControlButtonMouseUp events
          /// </summary>
          public delegate void ControlButtonMouseUpHandler(object sender, MouseEventArgs e);

          /// <summary>
          ///   Raised when control button is released
          /// </summary>
          public event ControlButtonMouseUpHandler ControlButtonMouseUp;

          /// <summary>
          ///   Raises OnControlButtonMouseUp event
          /// </summary>
          protected virtual void OnControlButtonMouseUp(object sender, MouseEventArgs e)
          {
            if ( ControlButtonMouseUp != null )
              ControlButtonMouseUp(sender, e);
          }

        #endregion
        #region KeyDown

          /// <summary>
          ///   Raised when control button has fouse and key is pressed
          /// </summary>
          public new event KeyEventHandler KeyDown;

          /// <summary>
          ///   Raises OnKeyDown event
          /// </summary>
          protected virtual void OnKeyDown(object sender, KeyEventArgs e)
          {
            if ( KeyDown != null )
              KeyDown(sender, e);
          }
        #endregion
        #region KeyUp

          /// <summary>
          ///   Raised when control button has focus and key is released
          /// </summary>
          public new event KeyEventHandler KeyUp;

          /// <summary>
          ///   Raises OnKeyUp event
          /// </summary>
          protected virtual void OnKeyUp(object sender, KeyEventArgs e)
          {
            if ( KeyUp != null )
              KeyUp(sender, e);
          }
        #endregion
        #region TrackScrolling

          /// <summary>
          ///   Raised when value is either increased or decreased but not set by utility
          /// </summary>
          public virtual event EventHandler TrackScrolling;

          /// <summary>
          ///   Raises OnTrackScrolling event
          /// </summary>
          protected void OnTrackScrolling(object sender, EventArgs e)
          {
            if ( TrackScrolling != null )
              TrackScrolling(sender, e);
          }
        #endregion
      #endregion
    #endregion

    #region Inherited

    /// <summary>
    ///   Applies base(parent) color for all elements in control.
    /// </summary>
    protected override void ApplyBaseColor()
    {
      base.ApplyBaseColor();
      // The child button is repainted separately, because invalidating the track alone does not
      // refresh it.
      ControlButton.Invalidate();
    }

    #endregion

    #region Enums

      /// <summary>
      ///   Represents possible control button positions.
      /// </summary>
      public enum ControlButtonPositions
      {
        /// <summary>   Button is on side closer to beginning of track; value near miminum  </summary>  
        Near = 0,

        /// <summary>   Button is in middle of track; value near middle of minimum-maximum range  </summary>  
        Center = 1,

        /// <summary>   Button is on side closer to end of track; value near maximum  </summary>  
        Far = 2
      }


      /// <summary>
      ///   Represents possible ruler types
      /// </summary>
      public enum RulerTypes
      {
        /// <summary>   Ruler consists of lines (to simulate steping)  </summary>  
        Lines = 0,

        /// <summary>   Ruler displays values as defined by minimum, maximum values and values format  </summary>  
        Values = 1,

        /// <summary>   Ruler displays custom values defined by CustomValues property  </summary>  
        CustomValues = 2,

        /// <summary>   Ruler displays images defined by ImageList property  </summary>  
        ImageList = 3,

        /// <summary>   Ruler displays no custom values  </summary>  
        None = 4
      }

    #endregion

    #region Generic structures

      /// <summary>
      ///   Position(most of times used in Point sturct) where buttons are not displayed.
      /// </summary>
      public struct TrackBounds
      {
        /// <summary>
        ///   Near-side bounds.
        /// </summary>
        public int Near;

        /// <summary>
        ///   Far-side bounds.
        /// </summary>
        public int Far;
      }

    #endregion
  }
}
