/*
 * A step-by-step wizard form: hosted pages sit in PanelsHost, with a header showing the selected
 * page's text and Cancel, Back and Next/Finish buttons along the bottom. Next moves one page
 * forward, and on the last page it sets Finished, returns OK and closes. Back moves one page back.
 * After each page change, setup refreshes the header text, the Next/Finish caption and Back's
 * state, both by direct calls and through the host's SelectedPanelChanged event. Button state
 * comes from stored flags combined in the property setters, and each change goes through
 * SetEnabled so worker threads can make it.
 */
using System;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.General.Forms
{
    /// <summary>
    /// An wizard base for the generic wizards.
    /// </summary>
    public class WizardBase : SkinnedForm
    {
        /// <summary>
        /// This stays false when the wizard is cancelled or closed any other way.
        /// </summary>
        private bool _blnFinished = false;

        /// <summary>
        /// Its signature matches SetEnabled, so that method can re-invoke itself through
        /// Control.Invoke.
        /// </summary>
        public delegate void SetEnabledCallBack(Control control, bool enabled);

        protected System.Windows.Forms.PictureBox pictureboxStep;

        protected PanelsHost PanelsHost;

        private System.ComponentModel.IContainer components = null;

        private Header _hWizard;
        private System.Windows.Forms.Panel panelWizard;
        private System.Windows.Forms.Label _lblParams;
        private Dranefen.GUI.Button _butCancel;
        private Dranefen.GUI.Button _butNext;

        protected HostedPanel defaultPanel1;
        protected HostedPanel defaultPanel2;
        /// <summary>
        /// This is the master switch that NavigationEnabled combines with the per-button flags
        /// below.
        /// </summary>
        private bool _NavigationEnabled = true;

        private Dranefen.GUI.Button _butPrevious;
        /// <summary>
        /// This is kept apart from the button's Enabled state so that turning navigation back on
        /// restores it: after NextEnabled = false, then NavigationEnabled off and on, Next stays
        /// disabled.
        /// </summary>
        private bool _blnNextEnabled = true;
        private bool _blnPreviousEnabled = true;
        /// <summary>
        /// This backs only CloseEnabled; the form's own CanClose is set to false in
        /// InitializeComponent.
        /// </summary>
        private bool _CanClose = true;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public WizardBase()
        {
            this.InitializeComponent();
        }


        [System.ComponentModel.Browsable(false)]
        public bool NavigationEnabled
        {
            get { return this._NavigationEnabled; }
            set
            {
                this._NavigationEnabled = value;
                // Next and Back are enabled only when navigation and their own flag are both true,
                // and Back stays disabled on the first page.
                SetEnabled(this._butNext, value && this._blnNextEnabled);
                SetEnabled(this._butPrevious, value && this._blnPreviousEnabled && this.PanelsHost.SelectedIndex != 0);

            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool CloseEnabled
        {
            get { return this._CanClose; }
            set
            {
                this._CanClose = value;
                // This affects only the Cancel button, not the form's CanClose.
                SetEnabled(this._butCancel, value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool PreviousEnabled
        {
            // This reads the button's actual state, not the stored flag. While navigation is off
            // it reads false, even though the wanted flag is kept for later.
            get { return this._butPrevious.Enabled; }
            set 
            {
                this._blnPreviousEnabled = value;
                // The value goes straight to the button, without the navigation flag or the
                // first-page check that NavigationEnabled and setup apply.
                SetEnabled(this._butPrevious, value);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool NextEnabled
        {
            get { return this._butNext.Enabled; }
            set
            {
                this._blnNextEnabled = value;
                SetEnabled(this._butNext, value);
            }
        }

        /// <summary>
        /// Determines whether the wizard was finished or aborted.
        /// </summary>
        public bool Finished
        {
            get { return this._blnFinished; }
        }

        /// <summary>
        /// Back's click always routes here, so an override replaces the one-step move and the
        /// refresh unless it calls the base.
        /// </summary>
        protected virtual void OnPreviousClicked()
        {
            this.PanelsHost.SelectedIndex--;
            this.setup(); //setup after you hit previous
        }

        protected virtual void OnNextFinishClicked()
        {
            // The last hosted panel is the final step, so Next acts as Finish there. With the two
            // default panels, index 1 finishes and sets Finished before closing with OK.
            if (this.PanelsHost.SelectedIndex == PanelsHost.Controls.Count - 1)
            {
                // This is set before Close, so a caller reading Finished after ShowDialog returns
                // sees true; Cancel and other closes leave it false.
                this._blnFinished = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                this.PanelsHost.SelectedIndex++;
            }
            // Setup also runs from the SelectedPanelChanged handler, so the header and button text
            // follow every page change.
            this.setup();

        }

        private void _butPrevious_Click(object sender, EventArgs e)
        {
            this.OnPreviousClicked();
        }

        private void setup()
        {
            this._hWizard.Text = this.PanelsHost.SelectedPanel.Text;
            // With the two default panels, Count is 2, so index 1 shows "Finish" and index 0 shows
            // "Next".
            if (this.PanelsHost.SelectedIndex >= (this.PanelsHost.Controls.Count - 1))
            {
                this._butNext.Text = "Finish";
            }
            else
            {
                this._butNext.Text = "Next";
            }

            // Back is always disabled on the first page, which keeps OnPreviousClicked from taking
            // the index below zero. On other pages it is only ever enabled here, never disabled.
            if (this.PanelsHost.SelectedIndex == 0)
            {
                this._butPrevious.Enabled = false;
            }
            else
            {
                // When navigation or the Back flag is off, Back keeps whatever state it already
                // had rather than being forced off.
                if (this._NavigationEnabled && this._blnPreviousEnabled)
                {
                    this._butPrevious.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Used to handle Control.Invoke() calls.
        /// </summary>
        protected void SetEnabled(Control control, bool enabled)
        {
            // Invoke blocks until the UI thread has applied the change, so worker threads can call
            // this.
            if (control.InvokeRequired)
            {
                SetEnabledCallBack enableMe = new SetEnabledCallBack(this.SetEnabled);
                object[] param = new object[2] { control, enabled };
                // The call goes through the form's Invoke; it blocks until the UI thread reruns
                // this method, which then takes the else branch.
                this.Invoke(enableMe, param);
            }
            else
            {
                // Here the caller is already on the control's thread, so the property is set
                // directly.
                control.Enabled = enabled;
            }
        }

        /// <summary>
        /// DisablePrevious changes only the button, not _blnPreviousEnabled, so setup can enable
        /// Back again on the next page change away from the first page.
        /// </summary>
        protected void DisablePrevious()
        {
            SetEnabled(this._butPrevious, false);
        }

        /// <summary>
        /// Likewise, this leaves _blnNextEnabled untouched, so a later NavigationEnabled = true
        /// sets Next back to that flag.
        /// </summary>
        protected void DisableNextFinish()
        {
            SetEnabled(this._butNext, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The wizard always opens on the first default panel, whatever was selected before.
            base.OnLoad(e);
            this.PanelsHost.SelectedPanel = defaultPanel1;
            // Calling setup here sets the header and buttons even if assigning the panel raises no
            // change event.
            this.setup();

        }

        #region cleanup
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and Dispose comes from code rather
            // than the finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Generated Windows Form Designer code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureboxStep = new System.Windows.Forms.PictureBox();
            this.PanelsHost = new Dranefen.GUI.PanelsHost();
            this.defaultPanel1 = new Dranefen.GUI.HostedPanel();
            this.defaultPanel2 = new Dranefen.GUI.HostedPanel();
            this._hWizard = new Dranefen.GUI.Header();
            this.panelWizard = new System.Windows.Forms.Panel();
            this._butCancel = new Dranefen.GUI.Button();
            this._lblParams = new System.Windows.Forms.Label();
            this._butPrevious = new Dranefen.GUI.Button();
            this._butNext = new Dranefen.GUI.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ContainerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxStep)).BeginInit();
            this.PanelsHost.SuspendLayout();
            this.panelWizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.PanelsHost);
            this.ContainerPanel.Controls.Add(this._hWizard);
            this.ContainerPanel.Controls.Add(this.panel1);
            this.ContainerPanel.Controls.Add(this.pictureboxStep);
            this.ContainerPanel.Controls.Add(this.panelWizard);
            this.ContainerPanel.Size = new System.Drawing.Size(613, 395);
            // 
            // pictureboxStep
            // 
            this.pictureboxStep.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureboxStep.ImageLocation = "";
            this.pictureboxStep.Location = new System.Drawing.Point(0, 0);
            this.pictureboxStep.Name = "pictureboxStep";
            this.pictureboxStep.Size = new System.Drawing.Size(172, 363);
            this.pictureboxStep.TabIndex = 0;
            this.pictureboxStep.TabStop = false;
            // 
            // PanelsHost
            // 
            this.PanelsHost.Controls.Add(this.defaultPanel1);
            this.PanelsHost.Controls.Add(this.defaultPanel2);
            this.PanelsHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelsHost.Location = new System.Drawing.Point(182, 38);
            this.PanelsHost.Name = "PanelsHost";
            this.PanelsHost.SelectedIndex = 0;
            this.PanelsHost.SelectedPanel = this.defaultPanel1;
            this.PanelsHost.Size = new System.Drawing.Size(431, 325);
            this.PanelsHost.TabIndex = 1;
            this.PanelsHost.SelectedPanelChanged += new PanelsHost.SelectedPanelChangedHandler((sender,e) =>
            {
                this.setup();
            });
            // 
            // defaultPanel1
            // 
            this.defaultPanel1.Image = null;
            this.defaultPanel1.Location = new System.Drawing.Point(0, 0);
            this.defaultPanel1.Name = "defaultPanel1";
            this.defaultPanel1.Size = new System.Drawing.Size(431, 325);
            this.defaultPanel1.TabFontColor = System.Drawing.Color.Empty;
            // 
            // defaultPanel2
            // 
            this.defaultPanel2.Image = null;
            this.defaultPanel2.Location = new System.Drawing.Point(0, 0);
            this.defaultPanel2.Name = "defaultPanel2";
            this.defaultPanel2.Size = new System.Drawing.Size(431, 325);
            this.defaultPanel2.TabFontColor = System.Drawing.Color.Empty;
            // 
            // _hWizard
            // 
            this._hWizard.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this._hWizard.Dock = System.Windows.Forms.DockStyle.Top;
            this._hWizard.Location = new System.Drawing.Point(182, 0);
            this._hWizard.Name = "_hWizard";
            this._hWizard.Pushed = false;
            this._hWizard.Size = new System.Drawing.Size(431, 38);
            this._hWizard.SkinPath = "headers\\blue";
            this._hWizard.Style = "header2";
            this._hWizard.TabIndex = 0;
            this._hWizard.Text = "Step Name";
            this._hWizard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelWizard
            // 
            this.panelWizard.Controls.Add(this._butCancel);
            this.panelWizard.Controls.Add(this._lblParams);
            this.panelWizard.Controls.Add(this._butPrevious);
            this.panelWizard.Controls.Add(this._butNext);
            this.panelWizard.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelWizard.Location = new System.Drawing.Point(0, 363);
            this.panelWizard.Name = "panelWizard";
            this.panelWizard.Size = new System.Drawing.Size(613, 32);
            this.panelWizard.TabIndex = 0;
            // 
            // _butCancel
            // 
            this._butCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this._butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._butCancel.Image = null;
            this._butCancel.Location = new System.Drawing.Point(6, 6);
            this._butCancel.Name = "_butCancel";
            this._butCancel.Size = new System.Drawing.Size(70, 22);
            this._butCancel.SkinPath = "buttons\\LightBlue";
            this._butCancel.TabIndex = 2;
            this._butCancel.Text = "Cancel";
            this._butCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _lblParams
            // 
            this._lblParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._lblParams.Location = new System.Drawing.Point(83, 5);
            this._lblParams.Name = "_lblParams";
            this._lblParams.Size = new System.Drawing.Size(378, 23);
            this._lblParams.TabIndex = 1;
            // 
            // _butPrevious
            // 
            this._butPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._butPrevious.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this._butPrevious.Image = null;
            this._butPrevious.Location = new System.Drawing.Point(466, 6);
            this._butPrevious.Name = "_butPrevious";
            this._butPrevious.Size = new System.Drawing.Size(70, 22);
            this._butPrevious.SkinPath = "buttons\\LightBlue";
            this._butPrevious.TabIndex = 1;
            this._butPrevious.Text = "Back";
            this._butPrevious.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._butPrevious.Click += new System.EventHandler(this._butPrevious_Click);
            // 
            // _butNext
            // 
            this._butNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._butNext.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this._butNext.Image = null;
            this._butNext.Location = new System.Drawing.Point(539, 6);
            this._butNext.Name = "_butNext";
            this._butNext.Size = new System.Drawing.Size(70, 22);
            this._butNext.SkinPath = "buttons\\LightBlue";
            this._butNext.TabIndex = 0;
            this._butNext.Text = "Next";
            this._butNext.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._butNext.Click += new System.EventHandler((sender, e) =>
            {
                this.OnNextFinishClicked();
            });
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(172, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(10, 363);
            this.panel1.TabIndex = 2;
            // 
            // WizardBase
            // 
            this.CancelButton = this._butCancel;
            this.CanClose = false;
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(623, 427);
            this.Name = "WizardBase";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Wizard";
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxStep)).EndInit();
            this.PanelsHost.ResumeLayout(false);
            this.panelWizard.ResumeLayout(false);
            this.panelWizard.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        
    }

}
