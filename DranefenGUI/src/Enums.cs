using System;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    #region ControlState Enum (6)

    /// <summary>
    /// Control state's enumeration
    /// </summary>
    public enum ControlStates
    {
        /// <summary>
        /// Control is Active
        /// </summary>
        Active,

        /// <summary>
        /// Control is Disabled and cannot be Activated
        /// </summary>
        Disabled,

        /// <summary>
        /// Control is on focus
        /// </summary>
        Focused,

        /// <summary>
        /// Mouse is hovering on the control
        /// </summary>
        Hover,

        /// <summary>
        /// Control is Normal. Default value
        /// </summary>
        Normal,
        /// <summary>
        /// The control is pushed.
        /// </summary>
        Pushed
    }
    #endregion

    #region DialogResultType Enum (15)

    /// <summary>
    /// result types.
    /// </summary>
    public enum DialogResultType
    {
        /// <summary>
        /// No result yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// The result value of the form is Ok
        /// </summary>
        OK,

        /// <summary>
        /// Ok to all.
        /// </summary>
        OKAll,

        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel,

        /// <summary>
        /// Cancel to all.
        /// </summary>
        CancelAll,

        /// <summary>
        /// Abort.
        /// </summary>
        Abort,

        /// <summary>
        /// Abort all.
        /// </summary>
        AbortAll,

        /// <summary>
        /// Retry.
        /// </summary>
        Retry,

        /// <summary>
        /// Retry all.
        /// </summary>
        RetryAll,

        /// <summary>
        /// Ignore.
        /// </summary>
        Ignore,

        /// <summary>
        /// Ignore all.
        /// </summary>
        IgnoreAll,

        /// <summary>
        /// Yes.
        /// </summary>
        Yes,

        /// <summary>
        /// Yes to all.
        /// </summary>
        YesToAll,

        /// <summary>
        /// No.
        /// </summary>
        No,

        /// <summary>
        /// No to all.
        /// </summary>
        NoToAll
    }
    #endregion

    #region ExpandedBoolean Enum (3)

    /// <summary>
    /// Expanded Boolean.
    /// </summary>
    public enum ExpandedBoolean
    {
        /// <summary>
        /// True.
        /// </summary>
        True,

        /// <summary>
        /// False.
        /// </summary>
        False,

        /// <summary>
        /// Default value. Not seted.
        /// </summary>
        Default
    }

    #endregion

    #region MessageSteps Enum (2)

    /// <summary>
    /// Dialog message step.
    /// </summary>
    public enum MessageSteps
    {
        /// <summary>
        /// Previous message.
        /// </summary>
        Previous,

        /// <summary>
        /// Next message.
        /// </summary>
        Next,
    }
    #endregion

    #region SkinType Enum (3)

    /// <summary>
    /// Form skin type.
    /// </summary>
    public enum SkinType
    {
        /// <summary>
        /// Use the default skin.
        /// </summary>
        Default,

        /// <summary>
        /// Inherits the skin from the parent form if any, otherwise use the default skin.
        /// </summary>
        Inherit,

        /// <summary>
        /// Use the skin defined at <see cref="Skin"/> property.
        /// </summary>
        Custom,
    }
    #endregion

    #region TextureWrapMode Enum (3)

    /// <summary>
    /// Texture wrap mode.
    /// </summary>
    public enum TextureWrapMode
    {
        /// <summary>
        /// Tile.
        /// </summary>
        Tile,

        /// <summary>
        /// Stretch.
        /// </summary>
        Stretch,

        /// <summary>
        /// No changes. Image is drawn directly.
        /// </summary>
        None,
    }
    #endregion

    #region Units Enum (6)

    /// <summary>
    /// Measurement units.
    /// </summary>
    public enum Units
    {
        /// <summary>
        /// Unit not defined.
        /// </summary>
        Unknown,

        /// <summary>
        /// Inches.
        /// </summary>
        inches,

        /// <summary>
        /// Centimeters.
        /// </summary>
        cm,

        /// <summary>
        /// Millimeters.
        /// </summary>
        mm,

        /// <summary>
        /// Points.
        /// </summary>
        points,

        /// <summary>
        /// Picas.
        /// </summary>
        picas,
    }
    #endregion
}
