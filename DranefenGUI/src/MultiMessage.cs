/*
 * Rotates a list of text messages through a single label, moving to the next one on each timer
 * tick (3000 ms by default, adjustable through Interval). Every path shares _messages and the
 * index _current: AddStep moves the index with wrap-around, and TryUpdateLabel clamps it into
 * range before displaying, which absorbs indexes left stale by removals. Left click or wheel-up
 * steps forward; right click or wheel-down steps back. Those actions, like ForceShow, stop and
 * restart the timer so the newly shown message gets a full interval. Removing the last message, or
 * calling Clear, disables the timer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    public sealed class MultiMessage : UserControl
    {
        /// <summary>
        /// Chains to the parameterless constructor first so the label and timer exist. The timer is
        /// not started, so the label shows "..." until AddMessage or ForceShow runs. A null array
        /// throws in the foreach.
        /// </summary>
        public MultiMessage(string[] messages)
            : this()
        {
            foreach (string msg in messages)
                _messages.Add(msg);
        }

        /// <summary>
        /// Holds strings only, cast back in TryUpdateLabel; duplicates are allowed.
        /// </summary>
        ArrayList _messages = new ArrayList();
        /// <summary>
        /// Starts at -1; a Next step makes it 0, and TryUpdateLabel clamps any negative value to 0.
        /// </summary>
        int _current = -1;
        bool _enableNavigation = true;

        public MultiMessage()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label _messageLabel;
        private Timer _updateTimer;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _messageLabel = new Label();
            _updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // _messageLabel
            // 
            _messageLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            _messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _messageLabel.Location = new System.Drawing.Point(0, 0);
            _messageLabel.Name = "_messageLabel";
            _messageLabel.Size = new System.Drawing.Size(200, 30);
            _messageLabel.TabIndex = 0;
            _messageLabel.Text = "...";
            _messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _messageLabel.MouseWheel += new System.Windows.Forms.MouseEventHandler(_messageLabel_MouseWheel);
            _messageLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(_messageLabel_MouseClick);
            // 
            // _updateTimer
            // 
            _updateTimer.Interval = 3000;
            _updateTimer.Tick += new System.EventHandler(_updateTimer_Tick);
            // 
            // MultiMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_messageLabel);
            this.Name = "MultiMessage";
            this.Size = new System.Drawing.Size(200, 30);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Add a message and restart the schedule
        /// </summary>
        /// <param name="message">Message to add</param>
        public void AddMessage(string message)
        {
            _messages.Add(message);

            if (!_updateTimer.Enabled)
                _updateTimer.Enabled = true;

            // Only the first message is shown at once; later additions wait for their turn in the
            // rotation.
            if (_messages.Count == 1)
                ForceShow();
        }


        /// <summary>
        /// Remove a message, if there're no any more messages, stop the rotation
        /// </summary>
        /// <param name="message">message to delete</param>
        public void RemoveMessage(string message)
        {
            //only deleting if the message existed,
            //because we don't wanna get stopped at the beginning of the cycles
            if (_messages.Contains(message))
            {
                // ArrayList.Remove drops the first equal entry only. _current is not adjusted:
                // with [A,B,C], _current 2 and C removed, the next tick raises it to 3, which is
                // not equal to Count 2, so the clamp turns it into 1 and B is shown. The label
                // text is not changed here.
                _messages.Remove(message);
                if (_messages.Count == 0)//no any message left
                    _updateTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Remove a message by index
        /// </summary>
        /// <param name="index">index to delete, negative means invalid</param>
        public void RemoveMessage(int index)
        {
            // Out-of-range indexes, negatives included, are silently ignored.
            if (index >= 0 && index < _messages.Count)
            {
                _messages.RemoveAt(index);
                if (_messages.Count == 0) _updateTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Clear the messages and stop the rotation
        /// </summary>
        public void Clear()
        {
            _messages.Clear();
            // Resets to 0 rather than -1, so the next tick steps to 1, which the clamp pulls back
            // to 0 if only one message has been added.
            _current = 0;
            _updateTimer.Enabled = false;
            _messageLabel.Text = "...";
        }

        public void ForceShow()
        {
            // Stop and Start restart the countdown, so the message shown now stays up for a full
            // interval.
            _updateTimer.Stop();
            TryUpdateLabel();
            _updateTimer.Start();
        }

        private void TryUpdateLabel()
        {
            // Clamps into 0..Count-1; with an empty list min gives -1 and max lifts it to 0, so
            // the emptiness check below must run before indexing.
            _current = Math.Max(Math.Min(_current, _messages.Count - 1), 0);

            if (_messages.Count == 0)
            {
                _messageLabel.Text = "...";
                _updateTimer.Enabled = false;
                return;
            }

            _messageLabel.Text = (string)_messages[_current];
        }


        /// <summary>
        /// Wraps around at both ends: with 3 messages, Next from 2 gives 0 and Previous from 0
        /// gives 2. Next compares with ==, so an index already past the end is left for
        /// TryUpdateLabel to clamp.
        /// </summary>
        private void AddStep(MessageSteps step)
        {
            switch (step)
            {
                case MessageSteps.Next:
                    _current++;
                    if (_current == _messages.Count)
                        _current = 0;
                    break;

                case MessageSteps.Previous:
                    _current--;
                    if (_current < 0)
                        _current = _messages.Count - 1;
                    break;
            }
        }


        //properties
        #region Properties

        public int Interval
        {
            get { return _updateTimer.Interval; }
            set { _updateTimer.Interval = value; }
        }

        /// <summary>
        /// Indicates the text alignment
        /// </summary>
        public ContentAlignment TextAlign
        {
            get { return _messageLabel.TextAlign; }
            set { _messageLabel.TextAlign = value; }
        }

        /// <summary>
        /// enable the control's navigation alaility
        /// </summary>
        public bool EnableNavigation
        {
            get { return _enableNavigation; }
            set
            {
                _enableNavigation = value;
                // The hand cursor signals that clicks and the wheel navigate.
                _messageLabel.Cursor = _enableNavigation ? Cursors.Hand : Cursors.Default;
            }
        }
        #endregion

        #region Events

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            AddStep(MessageSteps.Next);
            TryUpdateLabel();
        }

        private void _messageLabel_MouseClick(object sender, MouseEventArgs e)
        {
            if (_messages == null || _messages.Count == 0) return;

            if (!_enableNavigation) return;

            // Other buttons return before the timer is touched, so they do not reset the
            // countdown.
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right) return;

            // Pausing during the step keeps a tick from moving the index at the same time, and
            // restarting afterwards gives the chosen message a full interval.
            _updateTimer.Stop();

            switch (e.Button)
            {
                case MouseButtons.Left:
                    AddStep(MessageSteps.Next);
                    break;
                case MouseButtons.Right:
                    AddStep(MessageSteps.Previous);
                    break;
            }

            TryUpdateLabel();
            _updateTimer.Start();
        }

        private void _messageLabel_MouseWheel(object sender, MouseEventArgs e)
        {
            if (_messages == null || _messages.Count == 0) return;

            if (!_enableNavigation) return;

            if (e.Delta == 0) return;

            _updateTimer.Stop();

            // A negative delta (wheel rolled toward the user) steps back; a positive one steps
            // forward.
            if (e.Delta < 0) AddStep(MessageSteps.Previous);
            else AddStep(MessageSteps.Next);

            TryUpdateLabel();
            _updateTimer.Start();
        }
        #endregion
    }
}
