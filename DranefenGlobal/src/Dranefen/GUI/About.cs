/*
 * Shows a fixed-size, topmost "About" window centered on screen, which never appears in the
 * taskbar. The constructor first builds the designer layout and then overwrites the designer's
 * placeholder texts with the caller's application name, version and stage, the current year and a
 * background image. Clicking the link label tries to open a hard-coded address in the default
 * handler, and any failure to launch is ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Dranefen.General;

using Dranefen.GUI.Controls;

namespace Dranefen.GUI
{
    public class About: SkinnedForm
    {
        /// <summary>
        /// InitializeComponent must run first, because the lines after it read and replace the text
        /// that the designer sets.
        /// </summary>
        public About(string application, string version, string stage, Bitmap backgroundImage) 
        {
            InitializeComponent();
            // Appends to the designer title "About"; for example, application "X", version "1.2"
            // and stage "Beta" give "About X 1.2 (Beta)".
            this.Text += String.Format(" {0} {1} ({2})", application, version, stage);
            lblVersion.Text = String.Format("Version {0}", version);
            lblCopyrights.Text = lblCopyrights.Text.Replace("{0}", DateTime.Now.Year.ToString());
            panelBckg.BackgroundImage = backgroundImage;
        }

        #region Fields

        /// <summary>
        /// Dispose disposes this container only when it is non-null.
        /// </summary>
        private IContainer components = null;

        private System.Windows.Forms.Panel panelBckg;
        private Dranefen.GUI.Controls.VisionsSharer visionsSharer;
        private RichTextBox rtbDescription;
        private Label lblUrl;
        private Label lblCopyrights;
        private Label lblVersion;

        #endregion

        #region Methods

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
            this.panelBckg = new System.Windows.Forms.Panel();
            this.visionsSharer = new Dranefen.GUI.Controls.VisionsSharer();
            this.rtbDescription = new System.Windows.Forms.RichTextBox();
            this.lblUrl = new System.Windows.Forms.Label();
            this.lblCopyrights = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.ContainerPanel.SuspendLayout();
            this.panelBckg.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.panelBckg);
            this.ContainerPanel.Size = new System.Drawing.Size(500, 300);
            // 
            // panelBckg
            // 
            this.panelBckg.Controls.Add(this.visionsSharer);
            this.panelBckg.Controls.Add(this.rtbDescription);
            this.panelBckg.Controls.Add(this.lblUrl);
            this.panelBckg.Controls.Add(this.lblCopyrights);
            this.panelBckg.Controls.Add(this.lblVersion);
            this.panelBckg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBckg.Location = new System.Drawing.Point(0, 0);
            this.panelBckg.Name = "panelBckg";
            this.panelBckg.Size = new System.Drawing.Size(500, 300);
            this.panelBckg.TabIndex = 0;
            // 
            // visionsSharer
            // 
            this.visionsSharer.Location = new System.Drawing.Point(373, 3);
            this.visionsSharer.Name = "visionsSharer";
            this.visionsSharer.Size = new System.Drawing.Size(125, 24);
            this.visionsSharer.TabIndex = 4;
            // 
            // rtbDescription
            // 
            this.rtbDescription.BackColor = System.Drawing.Color.White;
            this.rtbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbDescription.Location = new System.Drawing.Point(27, 90);
            this.rtbDescription.Name = "rtbDescription";
            this.rtbDescription.ReadOnly = true;
            this.rtbDescription.Size = new System.Drawing.Size(447, 155);
            this.rtbDescription.TabIndex = 1;
            this.rtbDescription.Text = "DRABETIA's Assistant Apps are best described as special-purpose are, ncompact and entug" +
                "happlications that are easy to use and are designed to extend the power and ease " +
                "of use of Microsoft Windows Operating Systems.";
            // 
            // lblUrl
            // 
            this.lblUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblUrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblUrl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblUrl.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblUrl.Location = new System.Drawing.Point(25, 248);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(450, 13);
            this.lblUrl.TabIndex = 2;
            this.lblUrl.Text = "http://www.assistant-apps.example";
            this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblUrl.Click += new System.EventHandler(this.lblUrl_Click);
            // 
            // lblCopyrights
            // 
            this.lblCopyrights.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyrights.Font = new System.Drawing.Font("Tahoma", 7F);
            this.lblCopyrights.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblCopyrights.Location = new System.Drawing.Point(7, 274);
            this.lblCopyrights.Name = "lblCopyrights";
            this.lblCopyrights.Size = new System.Drawing.Size(486, 12);
            this.lblCopyrights.TabIndex = 3;
            this.lblCopyrights.Text = "Copyright © 2011-{0} DRABETIA, Inc. All rights reserved.";
            this.lblCopyrights.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblVersion
            // 
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblVersion.Location = new System.Drawing.Point(337, 65);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(142, 13);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Version 1.0.0.0 (Trial)";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // About
            // 
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(510, 332);
            this.MaximumSize = new System.Drawing.Size(1290, 1001);
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            this.TopMost = true;
            this.ContainerPanel.ResumeLayout(false);
            this.panelBckg.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Event handlers

        /// <summary>
        /// User clicked on link so redirect them to our url
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void lblUrl_Click(object sender, EventArgs e)
        {
            launchWebsite("http://www.assistant-apps.example");
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Launch website from URL
        /// </summary>
        /// <param name="url">URL to website itself</param>
        private void launchWebsite(string url)
        {
            // The wait cursor is restored after the call returns, whether or not Process.Start
            // throws, because every exception is caught.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                Process.Start(url);
            }
            catch { }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Event handler for when we want to close the form
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #endregion
    }
}
