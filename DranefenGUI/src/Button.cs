/*
 * A WinForms button built on BaseControl that can show an image, keep a pushed state and close its
 * parent form with a DialogResult. The Text setter fills DisplayText, and every DrawText overload
 * draws DisplayText instead of Text. The five-argument DrawText takes space out of the text
 * rectangle for the image, and OnPaint then draws the image on top. A click is raised from
 * OnMouseUp instead of the base mouse handling, and OnClick toggles the push state or sets the
 * form result. Buttons marked ButtonsGroupMember under one parent act as a radio group: pushing
 * one pops up the others. Skin path and base color come from an enclosing SkinnedForm when they
 * are set to inherit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Dranefen.General;
using Dranefen.Imaging;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    /// <summary>
    /// Implements Windows button control. Supports image, advanced text aligning, skins.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxItem(true)]
    public class Button : BaseControl, IButtonControl
    {
        private Image _image;
        private StringAlignment _imageAlignment;
        /// <summary>
        /// Embossed copy of Image that is drawn while the button is disabled. It is rebuilt on each
        /// non-null Image assignment and disposed in Dispose.
        /// </summary>
        private Bitmap _disabledImage;
        private DialogResult _dialogResult;
        private bool _enablePushState;
        private bool _buttonsGroupMember;

        #region Fields

        /// <summary>
        /// Set between mouse down and mouse up. While it is true, OnClick and OnMouseClick do
        /// nothing, so one click is raised per press, from OnMouseUp.
        /// </summary>
        protected bool IsMouseDown;
        /// <summary>
        /// Text with mnemonic ampersands removed; this is the string that gets drawn.
        /// </summary>
        protected string DisplayText;
        private string _defaultSkinPath = Locations.ButtonSkinPath;

        #endregion

        #region Construction

        public Button()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the image that is displayed on the button.
        /// </summary>
        public virtual Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (value != null)
                {
                    if (_disabledImage != null)
                        _disabledImage.Dispose();

                    // Clone returns object, so a non-Bitmap image gives null here. DrawImage then
                    // falls back to the original image while the button is disabled.
                    _disabledImage = value.Clone() as Bitmap;
                    if (_disabledImage != null)
                        ImagingHelpers.ApplyEmboss(_disabledImage, 1, 0.75f, 0.5f, false,
                            new Rectangle(0, 0, _disabledImage.Width, _disabledImage.Height));
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the image horizontal alignment.
        /// </summary>
        [DefaultValue(typeof(StringAlignment), "Near")]
        public virtual StringAlignment ImageAlignment
        {
            get { return _imageAlignment; }
            set
            {
                _imageAlignment = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the button.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;

                // Removes each single '&' and keeps doubled ones. For example, "&File" becomes
                // "File", and "A&&B&C" becomes "A&&BC": the pair at index 1 is skipped to index 3,
                // and the '&' found at index 4 is removed.
                var text = Text;
                int ind = text.IndexOf('&');
                while (ind != -1)
                {
                    // An '&' in the last position is kept, and the scan stops.
                    if (ind < text.Length - 1)
                    {
                        if (text[ind + 1] != '&')
                        {
                            // Remove mnemonic reference
                            text = text.Remove(ind, 1);
                            if (ind < text.Length && text[ind] == '&')
                                ++ind;
                        }
                        else
                            ind += 2;
                        // The search restarts at ind, so the character that moved into ind after a
                        // removal is checked.
                        ind = text.IndexOf('&', ind);
                    }
                    else
                        ind = -1;
                }
                DisplayText = text;
            }
        }

        /// <summary>
        /// Gets or sets whether button supports pushed state.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool EnablePushState
        {
            get { return _enablePushState; }
            set
            {
                _enablePushState = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the button is pressed.
        /// </summary>
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        public override bool Pushed
        {
            get
            {
                // Reads false whenever push state is off, whatever the base value is.
                if (EnablePushState)
                    return base.Pushed;
                return false;
            }
            set
            {
                if (EnablePushState)
                {
                    base.Pushed = value;
                    // Only pushing down affects siblings. Each sibling gets false, which does not
                    // cascade any further.
                    if (value && ButtonsGroupMember && Parent != null)
                    {
                        // Iterate all parent controls, looking for buttons
                        foreach (Control c in Parent.Controls)
                        {
                            if (!(c is Button))
                                continue;

                            if (!c.Equals(this))
                            {
                                Button btn = c as Button;
                                if (!btn.ButtonsGroupMember)
                                    continue;
                                btn.Pushed = false;
                            }
                        }
                    }
                }
                else
                {
                    // With push state off, the base state is forced to false.
                    base.Pushed = false;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether button is a member of a buttons group. When button is pressed down,
        /// all other buttons are popped up.
        /// </summary>
        [DefaultValue(false)]
        public bool ButtonsGroupMember
        {
            get { return _buttonsGroupMember; }
            set { _buttonsGroupMember = value; }
        }

        protected override string DefaultSkinPath
        {
            get
            {
                // The form's button skin path is used only if it is non-empty. Otherwise the path
                // read from Locations.ButtonSkinPath when the button was created is used.
                if (SkinType == SkinType.Inherit && (FindForm() is SkinnedForm))
                {
                    SkinnedForm form = (SkinnedForm) FindForm();
                    if (!String.IsNullOrEmpty(form.SkinDesign.Button.Path))
                        return form.SkinDesign.Button.Path;
                }
                return _defaultSkinPath;
            }
        }

        protected override Color DefaultBaseColor
        {
            get
            {
                // Color.Empty in the form design means no override, so the base default is used.
                if (BaseColorType == SkinType.Inherit && (FindForm() is SkinnedForm))
                {
                    SkinnedForm form = (SkinnedForm) FindForm();
                    if (form.SkinDesign.Button.BaseColor != Color.Empty)
                        return form.SkinDesign.Button.BaseColor;
                }
                return base.DefaultBaseColor;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The DrawText overloads pass DisplayText so that mnemonic ampersands are not drawn.
        /// </summary>
        protected override void DrawText(PaintEventArgs pevent)
        {
            DrawText(DisplayText, pevent, ClientRectangle);
        }

        protected override void DrawText(PaintEventArgs pevent, Rectangle location)
        {
            DrawText(DisplayText, pevent, location);
        }

        protected override void DrawText(string text, PaintEventArgs pevent, Rectangle location, Color textColor, Font font)
        {
            // Keeps text clear of the image, which DrawImage places on the opposite vertical side.
            // For example, with a 100x30 area, a 16x16 image, LineAlignment Near and
            // ImageAlignment Near, the rectangle becomes x 16, width 84, height 14. With Center,
            // the text area is not reduced on that axis.
            if (Image != null)
            {
                switch (TextFormat.LineAlignment)
                {
                    case StringAlignment.Near:
                        location.Height -= Image.Height;
                        break;
                    case StringAlignment.Far:
                        location.Y += Image.Height;
                        location.Height -= Image.Height;
                        break;
                    case StringAlignment.Center:
                        break;
                }
                if (ImageAlignment == StringAlignment.Near)
                {
                    location.Width -= Image.Width;
                    location.X += Image.Width;
                }
                else if (ImageAlignment == StringAlignment.Far)
                {
                    location.Width -= Image.Width;
                }
            }

            base.DrawText(text, pevent, location, textColor, font);
        }

        protected override bool ProcessMnemonic(char charCode)
        {
            // Alt plus the mnemonic character clicks the button. Any other key goes to the base
            // handling.
            if (IsMnemonic(charCode, Text) && (ModifierKeys == Keys.Alt))
            {
                OnClick(EventArgs.Empty);
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The image is drawn after the base paint, so it appears on top of the background and
            // text.
            base.OnPaint(pevent);
            DrawImage(pevent);
        }

        protected virtual void DrawImage(PaintEventArgs pevent)
        {
            DrawImage(pevent, Point.Empty);
        }

        /// <summary>
        /// The vertical position is the opposite of the text's LineAlignment. Near text puts the
        /// image at the bottom, and Far text puts it at the top. For example, a 100x30 client with
        /// a 16x16 image, both centered, gives x 42 and y 7. ImageAlignment Near leaves x at 0, and
        /// imageOffset is added last.
        /// </summary>
        protected virtual void DrawImage(PaintEventArgs pevent, Point imageOffset)
        {
            if (Image != null)
            {
                int y = 0;
                int x = 0;
                switch (TextFormat.LineAlignment)
                {
                    case StringAlignment.Near:
                        y = ClientSize.Height - Image.Height;
                        break;
                    case StringAlignment.Center:
                        y = (ClientSize.Height - Image.Height)/2;
                        break;
                    case StringAlignment.Far:
                        y = 0;
                        break;
                }
                switch (ImageAlignment)
                {
                    case StringAlignment.Far:
                        x = ClientSize.Width - Image.Width;
                        break;
                    case StringAlignment.Center:
                        x = (ClientSize.Width - Image.Width)/2;
                        break;
                }

                x += imageOffset.X;
                y += imageOffset.Y;

                // A disabled button uses the embossed copy if one exists.
                if (Enabled)
                    pevent.Graphics.DrawImageUnscaled(Image, new Point(x, y));
                else
                    pevent.Graphics.DrawImageUnscaled(_disabledImage ?? Image, new Point(x, y));
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (!IsMouseDown)
            {
                // The parent form gets the button's result and closes. The push and effect
                // handling below still runs.
                if (ParentForm != null && DialogResult != DialogResult.None)
                {
                    ParentForm.DialogResult = DialogResult;
                    ParentForm.Close();
                }

                // Clicking toggles the state. A group member that is already pushed stays pushed
                // and is popped up only when another member is pushed.
                if (EnablePushState)
                {
                    if (Pushed)
                    {
                        if (!ButtonsGroupMember)
                            Pushed = false;
                    }
                    else
                        Pushed = true;
                }
                else
                {
                    // Without push state, the button returns to Normal, and the effect timer
                    // starts only if the current skin structure reports ActiveAvailable.
                    UIState = ControlStates.Normal;
                    if (CurrentStructure.ActiveAvailable)
                        EffectTimer.Start();
                }

                Invalidate();
                base.OnClick(e);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!IsMouseDown)
                base.OnMouseClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            IsMouseDown = true;
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            IsMouseDown = false;
            // The bounds check includes the edges. Releasing the mouse after dragging off the
            // button raises no click.
            if ((mevent.X >= 0) && (mevent.X <= Width) && (mevent.Y >= 0) && (mevent.Y <= Height))
            {
                OnClick(mevent);
                OnMouseClick(mevent);
            }
            base.OnMouseUp(mevent);
        }

        protected override void Dispose(bool disposing)
        {
            // The button owns the embossed copy, so it is disposed here. The caller's image is
            // only dropped.
            Memory.DisposeObject(_disabledImage);
            _image = null;
            base.Dispose(disposing);
        }

        #endregion

        #region IButtonControl Members

        /// <summary>
        /// Gets or sets whether the button compatible with System.Windows.Forms.Form, DialogResult.
        /// </summary>
        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="value">Not used.</param>
        public void NotifyDefault(bool value)
        {
            // Do nothing
        }

        /// <summary>
        /// Does nothing when CanSelect is false; otherwise it goes through the same OnClick path as
        /// a mouse click.
        /// </summary>
        public void PerformClick()
        {
            if (CanSelect)
            {
                OnClick(EventArgs.Empty);
            }
        }

        #endregion
    }
}
