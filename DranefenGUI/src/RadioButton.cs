/*
 * Shows a skinned radio button whose check glyph comes from skin XML and whose label is drawn to
 * the right of the glyph. Checking a button unchecks every other RadioButton with the same parent,
 * and each affected button repaints and raises CheckedChanged. A click always checks the button.
 * The Up and Down arrows move the check to the next or previous RadioButton by child index within
 * the parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Dranefen.GUI
{
    [DefaultEvent("CheckedChanged")]
    [ToolboxItem(true)]
    public sealed class RadioButton : BaseControl
    {
        public RadioButton()
        {
            this.ShowText = false;
            this.SupportsAutoSize = true;
        }

        private string defaultSkinPath = "Skin_Data_CheckBox";

        protected override string DefaultSkinPath
        {
            get
            {
                // An Inherit skin takes its path from the hosting SkinnedForm's RadioButton entry
                // when that entry is non-empty. Otherwise the built-in default path is used.
                if (this.SkinType == SkinType.Inherit && this.FindForm() is SkinnedForm)
                {
                    var form = (SkinnedForm) this.FindForm();

                    if (!String.IsNullOrEmpty(form.SkinDesign.RadioButton.Path))
                    {
                        return form.SkinDesign.RadioButton.Path;
                    }
                }

                return this.defaultSkinPath;
            }
        }

        protected override Color DefaultBaseColor
        {
            get
            {
                if (this.BaseColorType == SkinType.Inherit && this.FindForm() is SkinnedForm)
                {
                    var form = (SkinnedForm) this.FindForm();

                    if (form.SkinDesign.RadioButton.BaseColor != Color.Empty)
                    {
                        return form.SkinDesign.RadioButton.BaseColor;
                    }
                }

                return base.DefaultBaseColor;
            }
        }

        protected override Size GetAutoSize()
        {
            Size autoSize = Size.Empty;

            // Before the first skin load, Size.Empty is returned. The height always follows the
            // glyph's Normal center image.
            if (this.InitialSkinLoaded)
            {
                autoSize.Height = this.CurrentStructure.Normal.Center.Height;

                if (this.AutoSize)
                {
                    // The auto width is the check image width plus the measured text width. For
                    // example, a 16-pixel glyph and 60-pixel text give a width of 76.
                    autoSize.Width = this.checkImages.Normal.Width + System.Windows.Forms.TextRenderer.MeasureText(this.Text, this.Font).Width;
                }
            }

            return autoSize;
        }

        private bool isChecked;

        public bool Checked
        {
            get { return this.isChecked; }
            set
            {
                // The field is set before siblings are cleared. A sibling's setter, seeing this
                // button already checked, then only unchecks it and does not recurse back.
                this.isChecked = value;

                if (this.Parent != null)
                {
                    if (this.isChecked)
                    {
                        // Only direct RadioButton children of the same parent are cleared. Buttons
                        // in other containers are separate groups.
                        foreach (Control control in this.Parent.Controls)
                        {
                            if (control is RadioButton)
                            {
                                var radioButton = (RadioButton) control;

                                if (radioButton != this)
                                {
                                    radioButton.Checked = false;
                                }
                            }
                        }
                    }
                }

                this.Invalidate();
                // The event is raised on every assignment, including one that repeats the current
                // value.
                this.OnCheckedChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            // The text area starts after the glyph's width and spans the rest of the client width
            // at the glyph's height.
            this.DrawText(pevent, new Rectangle(this.CurrentStructure.Normal.Center.Width, 0,
                this.ClientRectangle.Width - this.CurrentStructure.Normal.Center.Width,
                this.CurrentStructure.Normal.Center.Height));

            if (this.Checked)
            {
                // The recolored Base layer is drawn first, and the Normal or Disabled image is
                // drawn on top of it. A missing Disabled image leaves only the Base layer for a
                // disabled button.
                if (this.UseBaseColor)
                {
                    pevent.Graphics.DrawImageUnscaled(this.checkImages.Base, new Point());
                }

                if (this.Enabled)
                {
                    pevent.Graphics.DrawImageUnscaled(this.checkImages.Normal, new Point());
                }
                else
                {
                    if (this.checkImages.Disabled != null)
                    {
                        pevent.Graphics.DrawImageUnscaled(this.checkImages.Disabled, new Point());
                    }
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // The button is only ever set, never toggled. Clicking an already checked button keeps
            // it checked.
            this.Checked = true;
            this.Invalidate();

            base.OnClick(e);
        }

        private SolidImageStructure checkImages = new SolidImageStructure();

        protected override void ReadTypeData(XmlNode typeData)
        {
            string name = null;

            for (XmlNode node = typeData.FirstChild; node != null; node = node.NextSibling)
            {
                name = node.Name;

                switch (name)
                {
                    case "CheckData":
                        // Each CheckData node loads the check images and immediately forces a
                        // recolor of their Base layer. Other nodes are skipped.
                        this.ReadSolidImageData(node, this.checkImages);
                        this.ApplyBaseColor(true);
                        break;
                    default:
                        continue;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                // Up looks for the nearest RadioButton at a higher child index. For example, with
                // buttons at indices 0, 1 and 2 and index 1 focused, Up checks index 2 and Down
                // checks index 0.
                int index = this.Parent.Controls.GetChildIndex(this);

                for (int i = index + 1; i < this.Parent.Controls.Count; i++)
                {
                    if (this.Parent.Controls[i] is RadioButton)
                    {
                        if (this.Parent.Controls[i] != this)
                        {
                            RadioButton next = (RadioButton) this.Parent.Controls[i];
                            next.Checked = true;
                            next.Focus();

                            // A move returns without calling the base handler. At either end of
                            // the list nothing moves and the key falls through to base.OnKeyDown.
                            return;
                        }
                    }
                }
            }
            else
            {
                if (e.KeyCode == Keys.Down)
                {
                    int index = this.Parent.Controls.GetChildIndex(this);

                    for (int i = index; i >= 0; i--)
                    {
                        if (this.Parent.Controls[i] is RadioButton)
                        {
                            if (this.Parent.Controls[i] != this)
                            {
                                RadioButton next = (RadioButton) this.Parent.Controls[i];
                                next.Checked = true;
                                next.Focus();

                                return;
                            }
                        }
                    }
                }
            }

            base.OnKeyDown(e);
        }

        protected override void ApplyBaseColor(bool force)
        {
            // A forced call recolors the Base layer even when the Normal check image is not
            // loaded.
            if ((this.checkImages.Normal != null && this.BaseColor != this.CurrentlyLoadedBaseColor) || force)
            {
                this.ApplyColorToBase(this.checkImages.Base, this.BaseColor);
            }
            base.ApplyBaseColor(false);
        }

        protected override void Dispose(Boolean disposing)
        {
            // The check images are released only during an explicit dispose, not from a finalizer
            // call.
            if (disposing)
            {
                if (this.checkImages != null)
                {
                    this.checkImages.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public delegate void CheckedChangedHandler(object sender, EventArgs e);

        private event CheckedChangedHandler checkedChanged;

        public event CheckedChangedHandler CheckedChanged
        {
            // This lock-free add swaps in the combined delegate with CompareExchange and retries
            // if another thread replaced it in the meantime.
            add
            {
                CheckedChangedHandler current = this.checkedChanged;
                CheckedChangedHandler expected;

                do
                {
                    expected = current;
                    CheckedChangedHandler combined = (CheckedChangedHandler) System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.checkedChanged, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                CheckedChangedHandler current = this.checkedChanged;
                CheckedChangedHandler expected;

                do
                {
                    expected = current;
                    CheckedChangedHandler combined = (CheckedChangedHandler) System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.checkedChanged, combined, expected);
                }
                while (current != expected);
            }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (this.checkedChanged != null)
            {
                this.checkedChanged(sender, e);
            }
        }
    }
}
