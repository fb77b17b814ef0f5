/*
 * A user control for editing a block of text together with its font, colour, right-to-left
 * direction and shadow flag, which passes changes from its child controls on as its own events.
 * The designer setup wires the text box, font selector and two buttons to private handlers. Each
 * handler updates the preview where needed and then raises the matching public event with this
 * control as sender. Each event is stored in a private delegate field whose add and remove
 * accessors swap it atomically. The properties read and write straight through to the child
 * controls, except TextRightToLeft, which is held in a field and pushed to the text box, button
 * icon and tooltip by ApplyTextRightToLeftChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.Plugins.AutoDesigner
{
	public class TextEditorControl : UserControl
	{
		/// <summary>
		/// Backing delegates for the five public events: the accessors below combine handlers into
		/// them and remove handlers from them, and the private handlers invoke them; a null field
		/// means no subscribers.
		/// </summary>
		private EventHandler TextBoxChangedEvent;
		private EventHandler TextFontChangedEvent;
		private EventHandler TextColorChangedEvent;
		private EventHandler TextRightToLeftChangedEvent;
		private EventHandler ShadowChangedEvent;

		/// <summary>
		/// Current text direction, written by the constructor and the TextRightToLeft setter and
		/// read by ApplyTextRightToLeftChanged to choose the icon, tooltip and text box direction.
		/// </summary>
		private bool mTextRightToLeft;

		/// <summary>
		/// Icons swapped onto the direction button by ApplyTextRightToLeftChanged, loaded once per
		/// control instance.
		/// </summary>
		Bitmap mRightToLeftTextIcon = IconResources.Image1();
		Bitmap mLeftToRightTextIcon = IconResources.Image2();

		public TextEditorControl()
		{
			InitializeComponent();
			mRightToLeftTextBnt.Image = mLeftToRightTextIcon;

			// The field is set directly, so ApplyTextRightToLeftChanged does not run here and the
			// tooltip set in InitializeComponent stays until TextRightToLeft is first assigned.
			mTextRightToLeft = false;
		}

		/// <summary>
		/// Occurs when text box changed.
		/// </summary>
		public event EventHandler TextBoxChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextBoxChangedEvent;
				// Lock-free add: build a combined delegate from the value just read and publish it
				// only if the field still holds that value; if another thread changed it in
				// between, CompareExchange returns the newer value and the loop retries with it.
				// The other four events use the same loop.
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextBoxChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextBoxChangedEvent;
				// Same retry loop for removal; Delegate.Remove returns the list unchanged when
				// value is not subscribed, and null once the last handler is gone.
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextBoxChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
		}

		/// <summary>
		/// Runs on every change of the inner text box's text, including changes made through the
		/// Text setter, and raises TextBoxChanged with this control as sender; nothing happens when
		/// no handler is attached.
		/// </summary>
		private void MyTextBox_TextChanged(object sender, EventArgs e)
		{
			if (TextBoxChangedEvent != null)
				TextBoxChangedEvent(this, new EventArgs());
		}

		/// <summary>
		/// Occurs when fonr changed.
		/// </summary>
		public event EventHandler TextFontChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextFontChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextFontChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextFontChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextFontChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
		}
		/// <summary>
		/// Called from the font selector's SelectedFontChanged handler after the preview text box
		/// gets the chosen family and style at a fixed 12 points, so the preview size does not
		/// follow the selected font size.
		/// </summary>
		private void SelectedFont_Changed(object sender, EventArgs e)
		{
			if (TextFontChangedEvent != null)
				TextFontChangedEvent(this, new EventArgs());
		} 

		/// <summary>
		/// Occurs when color changed.
		/// </summary>
		public event EventHandler TextColorChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextColorChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextColorChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextColorChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextColorChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
		}
		/// <summary>
		/// Called after the preview colours are set: the text box background becomes black when the
		/// chosen colour's brightness is above 0.5 and white otherwise. For example, yellow
		/// (255,255,0) has brightness exactly 0.5 and is shown on white; white itself, at 1.0, is
		/// shown on black.
		/// </summary>
		private void SelectedFontColor_Changed(object sender, EventArgs e)
		{
			if (TextColorChangedEvent != null)
				TextColorChangedEvent(this, new EventArgs());
		}

		/// <summary>
		/// Occurs when text RTL flag changed.
		/// </summary>
		public event EventHandler TextRightToLeftChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextRightToLeftChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextRightToLeftChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currentHandler = TextRightToLeftChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref TextRightToLeftChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
		}
		/// <summary>
		/// The toggle goes through the property setter, so the icon, tooltip and text box direction
		/// are already updated before subscribers run; setting TextRightToLeft from code raises no
		/// event.
		/// </summary>
		private void mRightToLeftTextBnt_Click(object sender, EventArgs e)
		{
			TextRightToLeft = !TextRightToLeft;
			if (TextRightToLeftChangedEvent != null)
				TextRightToLeftChangedEvent(this, new EventArgs());
		}

		/// <summary>
		/// Occurs when shawow flag changed.
		/// </summary>
		public event EventHandler ShadowChanged
		{
			add
			{
				EventHandler prevHandler;
				EventHandler currentHandler = ShadowChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref ShadowChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
			remove
			{
				EventHandler prevHandler;
				EventHandler currentHandler = ShadowChangedEvent;
				do
				{
					prevHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref ShadowChangedEvent, newHandler, prevHandler);
				}
				while (currentHandler != prevHandler);
			}
		}
		/// <summary>
		/// Only reports the click; subscribers read the current state from EnabledShadow, which
		/// reflects the button's push state.
		/// </summary>
		private void shadowBtn_Click(object sender, EventArgs e)
		{
			if (ShadowChangedEvent != null)
				ShadowChangedEvent(this, new EventArgs());
		}

		public override string Text
		{
			get
			{
				return mTextBox.Text;
			}
			set
			{
				// Skipping an equal value avoids a TextChanged on the inner box, and so a
				// TextBoxChanged, when nothing changes.
				if (mTextBox.Text != value)
					mTextBox.Text = value;
			}
		}

		public Font SelectedFont
		{
			get
			{
				return mFontSelector.SelectedFont;
			}
			set
			{
				mFontSelector.SelectedFont = value;
			}
		}
		public Color SelectedFontColor
		{
			get
			{
				return mFontSelector.SelectedFontColor;
			}
			set
			{
				mFontSelector.SelectedFontColor = value;
			}
		}
		/// <summary>
		/// Every assignment reapplies the direction to the child controls, even when the value is
		/// unchanged, and raises no event.
		/// </summary>
		public bool TextRightToLeft
		{
			get
			{
				return mTextRightToLeft;
			}
			set
			{
				mTextRightToLeft = value;
				ApplyTextRightToLeftChanged();
			}
		}
		/// <summary>
		/// Stored only as the shadow button's pushed state, which the designer setup enables
		/// through EnablePushState.
		/// </summary>
		public bool EnabledShadow
		{
			get
			{
				return shadowBtn.Pushed;
			}
			set
			{
				shadowBtn.Pushed = value;
			}
		}

		/// <summary>
		/// Keeps the icon, tooltip and text box direction in step with mTextRightToLeft; called
		/// from the TextRightToLeft setter.
		/// </summary>
		private void ApplyTextRightToLeftChanged()
		{
			if (mTextRightToLeft)
			{
				mRightToLeftTextBnt.Image = mRightToLeftTextIcon;
				toolTip1.SetToolTip(mRightToLeftTextBnt, "AuDesIitemLeftToRightText");
				mTextBox.RightToLeft = RightToLeft.Yes;
			}
			else
			{
				mRightToLeftTextBnt.Image = mLeftToRightTextIcon;
				toolTip1.SetToolTip(mRightToLeftTextBnt, "AuDesIitemRightToLeftText");
				mTextBox.RightToLeft = RightToLeft.No;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Child controls in Controls are disposed by base.Dispose; this step only covers the
			// components container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mRightToLeftTextBnt = new Dranefen.GUI.Button();
            this.panel1 = new Dranefen.GUI.Panel();
            this.mTextBox = new System.Windows.Forms.TextBox();
            this.mFontSelector = new Dranefen.GUI.UserControls.FontSelector();
            this.toolTip1 = new Dranefen.GUI.Components.ToolTip();
            this.shadowBtn = new Dranefen.GUI.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mRightToLeftTextBnt
            // 
            this.mRightToLeftTextBnt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mRightToLeftTextBnt.ButtonsGroupMember = true;
            this.mRightToLeftTextBnt.Image = null;
            this.mRightToLeftTextBnt.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.mRightToLeftTextBnt.Location = new System.Drawing.Point(285, 5);
            this.mRightToLeftTextBnt.Name = "mRightToLeftTextBnt";
            this.mRightToLeftTextBnt.Size = new System.Drawing.Size(24, 22);
            this.mRightToLeftTextBnt.SkinPath = Dranefen.GUI.Locations.ButtonSkinPath;
            this.mRightToLeftTextBnt.TabIndex = 22;
            this.mRightToLeftTextBnt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.mRightToLeftTextBnt, "Right To Left Text Direction");
            this.mRightToLeftTextBnt.Click += new EventHandler(mRightToLeftTextBnt_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BaseColor = System.Drawing.Color.White;
            this.panel1.BaseColorType = Dranefen.GUI.SkinType.Custom;
            this.panel1.Controls.Add(this.mTextBox);
            this.panel1.Location = new System.Drawing.Point(0, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(312, 72);
            this.panel1.TabIndex = 0;
            this.panel1.TabStop = false;
            this.panel1.Text = "panel1";
            this.panel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.panel1, "");
            // 
            // mTextBox
            // 
            this.mTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mTextBox.Location = new System.Drawing.Point(0, 0);
            this.mTextBox.Multiline = true;
            this.mTextBox.Name = "mTextBox";
            this.mTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.mTextBox.Size = new System.Drawing.Size(302, 62);
            this.mTextBox.TabIndex = 0;
            this.toolTip1.SetToolTip(this.mTextBox, "");
            this.mTextBox.TextChanged += new EventHandler(MyTextBox_TextChanged);
            // 
            // mFontSelector
            // 
            this.mFontSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mFontSelector.Location = new System.Drawing.Point(3, 3);
            this.mFontSelector.Name = "mFontSelector";
            this.mFontSelector.Size = new System.Drawing.Size(258, 27);
            this.mFontSelector.TabIndex = 1;
            this.toolTip1.SetToolTip(this.mFontSelector, "");
            this.mFontSelector.SelectedFontChanged += delegate (object obj, EventArgs ev)
            {
                this.mTextBox.Font = new System.Drawing.Font(this.mFontSelector.SelectedFont.FontFamily, 12F, this.mFontSelector.SelectedFont.Style);
                this.SelectedFont_Changed(this, EventArgs.Empty);
            };
            this.mFontSelector.SelectedFontColorChanged += delegate (object obj, EventArgs ev)
            {
                if(this.mFontSelector.SelectedFontColor.GetBrightness() > 0.5)
                    this.mTextBox.BackColor = System.Drawing.Color.Black;
                else
                    this.mTextBox.BackColor = System.Drawing.Color.White;
                this.mTextBox.ForeColor = this.mFontSelector.SelectedFontColor;
                this.SelectedFontColor_Changed(this, EventArgs.Empty);
            };
            // 
            // shadowBtn
            // 
            this.shadowBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.shadowBtn.EnablePushState = true;
            this.shadowBtn.Image = ButtonResources.Image7();
            this.shadowBtn.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.shadowBtn.Location = new System.Drawing.Point(259, 5);
            this.shadowBtn.Name = "shadowBtn";
            this.shadowBtn.Size = new System.Drawing.Size(24, 22);
            this.shadowBtn.SkinPath = Dranefen.GUI.Locations.ButtonSkinPath;
            this.shadowBtn.TabIndex = 23;
            this.shadowBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.shadowBtn, "");
            this.shadowBtn.Click += new EventHandler(shadowBtn_Click);
            // 
            // TextEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.shadowBtn);
            this.Controls.Add(this.mRightToLeftTextBnt);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.mFontSelector);
            this.Name = "TextEditorControl";
            this.Size = new System.Drawing.Size(312, 100);
            this.toolTip1.SetToolTip(this, "");
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        private System.ComponentModel.IContainer components = null;

        private Dranefen.GUI.UserControls.FontSelector mFontSelector;
        private System.Windows.Forms.TextBox mTextBox;
        private Dranefen.GUI.Button mRightToLeftTextBnt;
        private Dranefen.GUI.Components.ToolTip toolTip1;
        private GUI.Panel panel1;
        private Dranefen.GUI.Button shadowBtn;
	}
}
