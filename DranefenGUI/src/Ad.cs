/*
 * Shows a web page inside a user control and switches a panel host between a loading panel, a
 * browser panel and an offline image panel. Start shows the loading panel, stops any earlier timer
 * and, if Services reports a connection for Url, creates an OnIdleCommand whose Idle event
 * switches to the offline panel, then navigates the browser. A finished document whose address
 * contains Url stops that timer and reveals the browser panel. Navigations to other addresses are
 * cancelled, opened through Services and reported by LinkClicked. EndInit calls Start when
 * AutoStart is set outside design mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.General;
using Dranefen.General.Web;

namespace Dranefen.GUI
{
    public class Ad : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Used both as the navigation target and as the substring that decides which browser
        /// addresses belong to the ad.
        /// </summary>
        private string url = string.Empty;
        private Bitmap offlineImage;
        private string offlineInternetUrl = string.Empty;
        private bool autoStart;
        /// <summary>
        /// Stays null until Start finds a connection, and is replaced on each such Start.
        /// </summary>
        private OnIdleCommand refreshTimer;
        private bool preventCaching;

        public Ad()
        {
            InitializeComponent();
        }

        #region Publics events

        public event EventHandler LinkClicked;
        private void OnLinkClicked(System.Object sender, EventArgs e)
        {
            if ((LinkClicked != null))
            {
                LinkClicked(sender, e);
            }
        }
        #endregion

        [DefaultValue(false)]
        public bool PreventCaching
        {
            get { return preventCaching; }
            set { preventCaching = value; }
        }

        [DefaultValue("")]
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        [DefaultValue((string)null)]
        public Bitmap OfflineImage
        {
            get { return offlineImage; }
            set
            {
                // Assigns only when the reference changes, and mirrors the new image into the
                // picture box so the displayed image matches the property.
                if (!(offlineImage == value))
                {
                    offlineImage = value;
                    this.offlinePictureBox.Image = value;
                }
            }
        }

        [DefaultValue("")]
        public string OfflineAdLink
        {
            get { return offlineInternetUrl; }
            set { offlineInternetUrl = value; }
        }

        [DefaultValue(false)]
        public bool AutoStart
        {
            get { return autoStart; }
            set { autoStart = value; }
        }

        #region Private methods

        private void ShowOfflinePanel()
        {
            try
            {
                // Any exception from switching panels is swallowed, so the timer callback and
                // Start continue without an error.
                this.panelsHost1.SelectedPanel = this.offlineImagePanel;
            }
            catch
            {
                return;
            }
        }

        private void OnRefreshTimer(object sender, EventArgs e)
        {
            // Runs when the idle command fires before a matching document completes, passing
            // ShowOfflinePanel to InvokeManager rather than calling it directly.
            InvokeManager.Generic.InvokeMethod(this, new InvokeHandler(ShowOfflinePanel));
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            System.Windows.Forms.WebBrowserNavigatingEventArgs args = e;
            // An address that does not contain url is cancelled here and handed to
            // Services.OpenUrl instead, so the control keeps showing the ad page.
            if (!args.Url.OriginalString.Contains(this.url))
            {
                (args).Cancel = true;
                Services.OpenUrl(e.Url.OriginalString);
                OnLinkClicked(this, EventArgs.Empty);
            }
        }
        #endregion

        public void Start()
        {
            this.panelsHost1.SelectedPanel = this.loadingImagePanel;
            // Stops the earlier timer first, so it cannot switch to the offline panel after a
            // restart.
            if ((this.refreshTimer != null))
            {
                this.refreshTimer.Stop();
            }
            if (Services.IsConnectionAvailable(this.url))
            {
                this.refreshTimer = new OnIdleCommand(5000);
                this.refreshTimer.Idle += this.OnRefreshTimer;
                // Touch is called after the Idle handler is attached, so that handler is in place
                // before the idle command is touched.
                this.refreshTimer.Touch();
                if (preventCaching)
                {
                    Random random = new Random();
                    // The format string gets url, a random number and a separator, which is '&' if
                    // url already contains another resource string and '?' otherwise.
                    webBrowser.Url = new System.Uri(string.Format(r.fs(988734452), this.url, random.Next(), (this.url.Contains(r.fs(988734402)) ? '&' : '?')));
                }
                else
                {
                    webBrowser.Url = new System.Uri(this.url);
                }
            }
            else
            {
                this.ShowOfflinePanel();
            }
        }

        /// <summary>
        /// Stops only the offline timer, without changing the visible panel or the browser's
        /// navigation.
        /// </summary>
        public void Abort()
        {
            if ((this.refreshTimer != null))
            {
                this.refreshTimer.Stop();
            }
        }

        #region Component Designer

        private IContainer components;
        private PanelsHost panelsHost1;
        private HostedPanel loadingImagePanel;
        private LoadingControl loadingControl1;
        private HostedPanel webBrowserPanel;
        private System.Windows.Forms.WebBrowser webBrowser;
        private HostedPanel offlineImagePanel;
        private System.Windows.Forms.PictureBox offlinePictureBox;
        private SimplePanel simplePanel1;

        protected override void Dispose(bool disposing)
        {
            if ((disposing))
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelsHost1 = new PanelsHost();
            this.loadingImagePanel = new HostedPanel();
            this.simplePanel1 = new SimplePanel();
            this.loadingControl1 = new LoadingControl();
            this.webBrowserPanel = new HostedPanel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.offlineImagePanel = new HostedPanel();
            this.offlinePictureBox = new System.Windows.Forms.PictureBox();
            this.panelsHost1.SuspendLayout();
            this.loadingImagePanel.SuspendLayout();
            this.simplePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.loadingControl1)).BeginInit();
            this.webBrowserPanel.SuspendLayout();
            this.offlineImagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offlinePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // panelsHost1
            // 
            this.panelsHost1.Controls.Add(this.loadingImagePanel);
            this.panelsHost1.Controls.Add(this.webBrowserPanel);
            this.panelsHost1.Controls.Add(this.offlineImagePanel);
            this.panelsHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelsHost1.Location = new System.Drawing.Point(0, 0);
            this.panelsHost1.Name = r.fs(988734426);
            this.panelsHost1.SelectedIndex = 0;
            this.panelsHost1.SelectedPanel = this.loadingImagePanel;
            this.panelsHost1.Size = new System.Drawing.Size(100, 100);
            this.panelsHost1.TabIndex = 5;
            // 
            // loadingImagePanel
            // 
            this.loadingImagePanel.Controls.Add(this.simplePanel1);
            this.loadingImagePanel.Image = null;
            this.loadingImagePanel.Location = new System.Drawing.Point(0, 0);
            this.loadingImagePanel.Name = r.fs(988734380);
            this.loadingImagePanel.Size = new System.Drawing.Size(100, 100);
            this.loadingImagePanel.TabFontColor = System.Drawing.Color.Empty;
            this.loadingImagePanel.Text = r.fs(988735026);
            // 
            // simplePanel1
            // 
            this.simplePanel1.BottomBorderColor = System.Drawing.Color.WhiteSmoke;
            this.simplePanel1.Controls.Add(this.loadingControl1);
            this.simplePanel1.DefaultBorderColor = System.Drawing.Color.WhiteSmoke;
            this.simplePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.simplePanel1.LeftBorderColor = System.Drawing.Color.WhiteSmoke;
            this.simplePanel1.Location = new System.Drawing.Point(0, 0);
            this.simplePanel1.Name = r.fs(988734396);
            this.simplePanel1.RightBorderColor = System.Drawing.Color.WhiteSmoke;
            this.simplePanel1.Size = new System.Drawing.Size(100, 100);
            this.simplePanel1.TabIndex = 1;
            this.simplePanel1.TopBorderColor = System.Drawing.Color.WhiteSmoke;
            // 
            // loadingControl1
            // 
            this.loadingControl1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.loadingControl1.Location = new System.Drawing.Point(42, 42);
            this.loadingControl1.Name = r.fs(988734345);
            this.loadingControl1.Size = new System.Drawing.Size(16, 16);
            this.loadingControl1.TabIndex = 0;
            this.loadingControl1.Text = r.fs(988734915);
            // 
            // webBrowserPanel
            // 
            this.webBrowserPanel.Controls.Add(this.webBrowser);
            this.webBrowserPanel.Image = null;
            this.webBrowserPanel.Location = new System.Drawing.Point(0, 0);
            this.webBrowserPanel.Name = r.fs(988734361);
            this.webBrowserPanel.Size = new System.Drawing.Size(100, 100);
            this.webBrowserPanel.TabFontColor = System.Drawing.Color.Empty;
            this.webBrowserPanel.Text = r.fs(988734959);
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = r.fs(988734314);
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(100, 100);
            this.webBrowser.TabIndex = 2;
            this.webBrowser.Url = new System.Uri(string.Empty, System.UriKind.Relative);
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
            this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            // 
            // offlineImagePanel
            // 
            this.offlineImagePanel.Controls.Add(this.offlinePictureBox);
            this.offlineImagePanel.Image = null;
            this.offlineImagePanel.Location = new System.Drawing.Point(0, 0);
            this.offlineImagePanel.Name = r.fs(988734332);
            this.offlineImagePanel.Size = new System.Drawing.Size(100, 100);
            this.offlineImagePanel.TabFontColor = System.Drawing.Color.Empty;
            this.offlineImagePanel.Text = r.fs(988734284);
            // 
            // offlinePictureBox
            // 
            this.offlinePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.offlinePictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.offlinePictureBox.Location = new System.Drawing.Point(0, 0);
            this.offlinePictureBox.Name = r.fs(988734297);
            this.offlinePictureBox.Size = new System.Drawing.Size(100, 100);
            this.offlinePictureBox.TabIndex = 0;
            this.offlinePictureBox.TabStop = false;
            this.offlinePictureBox.Click += new System.EventHandler(this.showOfflineAdImage);
            // 
            // Ad
            // 
            this.Controls.Add(this.panelsHost1);
            this.Name = r.fs(988734243);
            this.Size = new System.Drawing.Size(100, 100);
            this.panelsHost1.ResumeLayout(false);
            this.loadingImagePanel.ResumeLayout(false);
            this.simplePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.loadingControl1)).EndInit();
            this.webBrowserPanel.ResumeLayout(false);
            this.offlineImagePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.offlinePictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        /// <summary>
        /// Designer-generated code calls EndInit after setting properties, so Url and AutoStart are
        /// already in place when Start runs; the DesignMode check keeps the designer from
        /// navigating.
        /// </summary>
        public void EndInit()
        {
            if (this.autoStart)
            {
                if (!this.DesignMode)
                {
                    Start();
                }
            }
        }
        #endregion

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Only documents whose address contains url stop the timer and reveal the browser
            // panel.
            if (e.Url.OriginalString.Contains(this.url))
            {
                this.refreshTimer.Stop();
                this.panelsHost1.SelectedPanel = this.webBrowserPanel;
            }
        }

        private void showOfflineAdImage(object sender, EventArgs e)
        {
            // Clicking the offline image opens OfflineAdLink through Services.
            Services.OpenUrl(this.offlineInternetUrl);
        }
    }
}
