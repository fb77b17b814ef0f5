/*
 * Hosts a web page in a borderless embedded browser and offers a "Don't show again" choice. The
 * static ShowedInThisSession flag is set once the form has been shown, so callers can avoid
 * showing it twice in a session. ShowCheckBox creates an idle command, and browser progress and
 * navigation touch it. Its Idle event is the only shown path that makes the initially hidden
 * checkbox panel visible. Navigating to a URL without a port stops the command. Closing the form
 * also stops it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;
using Dranefen.General;
using Dranefen.General.Web;

namespace Dranefen.Global.Virality
{
    public class WebRecommendationForm : SkinnedForm
    {
        /// <summary>
        /// Static and public, so it is shared by all instances and can be reset by callers.
        /// </summary>
        public static bool ShowedInThisSession = false;

        #region Fields

        private OnIdleCommand onIdleCommand;
        private bool dontShowAgain;
        private IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser;
        private Dranefen.GUI.CheckBox dontShowAgainCheckbox;
        private Dranefen.GUI.SimplePanel dontShowAgainPanel;

        #endregion

        #region Constructor

        /// <summary>
        /// Static ctor
        /// </summary>
        static WebRecommendationForm()
        {
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Form triggered showed event
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnShown(EventArgs e)
        {            
            base.OnShown(e);

            //Form was displayed before
            ShowedInThisSession = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show "don't show again" checkbox
        /// </summary>
        public void ShowCheckBox()
        {
            // Each call creates a new command; a command created by an earlier call is not stopped
            // here.
            this.onIdleCommand = new OnIdleCommand();
            this.onIdleCommand.Interval = 1000;
            this.onIdleCommand.Idle += this.onIdleCommand_Idle;
            this.onIdleCommand.Touch();
        }

        /// <summary>
        /// Onidle command triggered, display "dontshowagain" checkbox
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void onIdleCommand_Idle(object sender, EventArgs e)
        {
            // Goes through InvokeManager instead of setting Visible directly, because the panel is
            // hidden in the designer and this handler runs from the idle command's event.
            InvokeManager.SetVisible(this.dontShowAgainPanel, true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get dont show again
        /// </summary>
        [DefaultValue(false)]
        public bool DontShowAgain
        {
            get { return this.dontShowAgain; }
            // Setting the property does not change the checkbox; only the checkbox updates the
            // field.
            set { dontShowAgain = value; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// "Dont show again" checkbox has been checked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void dontShowAgainCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            dontShowAgain = dontShowAgainCheckbox.Checked;
        }

        /// <summary>
        /// Form is closing
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this.onIdleCommand != null)
            {
                // Stops the idle command so that its Idle event cannot show the panel while the
                // form closes.
                this.onIdleCommand.Stop();
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Url changed
        /// </summary>
        /// <param name="url">Url</param>
        private void urlChanged(Uri url)
        {
            if (url.Port == -1)
            {
                if (this.onIdleCommand != null)
                {
                    this.onIdleCommand.Stop();
                }
                return;
            }

            if (this.onIdleCommand != null)
            {
                this.onIdleCommand.Touch();
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Determines whether connection is available
        /// </summary>
        /// <returns>Connection is available</returns>
        public bool IsConnectionAvailable()
        {
            string d;
            return this.IsConnectionAvailable(out d);
        }

        /// <summary>
        /// Determines whether connection is available
        /// </summary>
        /// <param name="statusDescription">Status description</param>
        /// <returns>Connection is available</returns>
        public bool IsConnectionAvailable(out string statusDescription)
        {
            // Connectivity is tested against the services base URL, the same base that the
            // recommendation service uses.
            string testUrl = MainApplication.ServicesBaseUrl;
            return Services.IsConnectionAvailable(testUrl, out statusDescription);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Are we disposing?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Designer

        /// <summary>
        /// Init UI
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.dontShowAgainCheckbox = new Dranefen.GUI.CheckBox();
            this.dontShowAgainPanel = new Dranefen.GUI.SimplePanel();
            this.ContainerPanel.SuspendLayout();
            this.dontShowAgainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.dontShowAgainPanel);
            this.ContainerPanel.Controls.Add(this.webBrowser);
            this.ContainerPanel.Size = new System.Drawing.Size(475, 516);
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(475, 516);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.Url = new Uri(String.Empty, UriKind.Relative);
            this.webBrowser.ProgressChanged += delegate(object sender, WebBrowserProgressChangedEventArgs e)
            {
                if (this.onIdleCommand != null)
                {
                    this.onIdleCommand.Touch();
                }
            };
            this.webBrowser.Navigating += delegate(object sender, WebBrowserNavigatingEventArgs e)
            {
                this.urlChanged(e.Url);
            };
            this.webBrowser.DocumentCompleted += delegate(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                this.urlChanged(e.Url);
            };
            this.webBrowser.Navigated += delegate(object sender, WebBrowserNavigatedEventArgs e)
            {
                this.urlChanged(e.Url);
            };
            // 
            // dontShowAgainCheckbox
            // 
            this.dontShowAgainCheckbox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.dontShowAgainCheckbox.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.dontShowAgainCheckbox.Checked = false;
            this.dontShowAgainCheckbox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.dontShowAgainCheckbox.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.dontShowAgainCheckbox.ForeColor = System.Drawing.Color.White;
            this.dontShowAgainCheckbox.Location = new System.Drawing.Point(6, 2);
            this.dontShowAgainCheckbox.Name = "dontShowAgainCheckbox";
            this.dontShowAgainCheckbox.Pushed = false;
            this.dontShowAgainCheckbox.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
            this.dontShowAgainCheckbox.Size = new System.Drawing.Size(109, 17);
            this.dontShowAgainCheckbox.SkinPath = "GUI/Global/Virality";
            this.dontShowAgainCheckbox.TabIndex = 0;
            this.dontShowAgainCheckbox.Text = "Don\'t show again";
            this.dontShowAgainCheckbox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dontShowAgainCheckbox.ThreeState = false;
            this.dontShowAgainCheckbox.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.dontShowAgainCheckbox_CheckedChanged);
            // 
            // dontShowAgainPanel
            // 
            this.dontShowAgainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.None)));
            this.dontShowAgainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(116)))), ((int)(((byte)(115)))));
            this.dontShowAgainPanel.BottomBorderColor = System.Drawing.Color.Gainsboro;
            this.dontShowAgainPanel.Controls.Add(this.dontShowAgainCheckbox);
            this.dontShowAgainPanel.DefaultBorderColor = System.Drawing.Color.Gainsboro;
            this.dontShowAgainPanel.LeftBorderColor = System.Drawing.Color.Gainsboro;
            this.dontShowAgainPanel.Location = new System.Drawing.Point(2, 492);
            this.dontShowAgainPanel.Name = "dontShowAgainPanel";
            this.dontShowAgainPanel.RightBorderColor = System.Drawing.Color.Gainsboro;
            this.dontShowAgainPanel.Size = new System.Drawing.Size(120, 22);
            this.dontShowAgainPanel.TabIndex = 1;
            this.dontShowAgainPanel.TopBorderColor = System.Drawing.Color.Gainsboro;
            this.dontShowAgainPanel.Visible = false;
            // 
            // WebRecommendationForm
            // 
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(485, 548);
            this.Name = "WebRecommendationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Recommend DRABETIA";
            this.ContainerPanel.ResumeLayout(false);
            this.dontShowAgainPanel.ResumeLayout(false);
            this.dontShowAgainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
