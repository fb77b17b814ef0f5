/*
 * Runs a modal login check against a Flickr connector as soon as the dialog appears. The
 * constructor titles the form from the connector's provider name. OnShown first checks for an
 * internet connection, then calls Test_Login on the connector. It closes the dialog with OK on
 * success. On any failure it closes with Cancel and keeps the exception in LoginError, so the
 * caller should read DialogResult and then LoginError after ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Dranefen.FlickrServices;
using Dranefen.GUI;

/// <summary>
/// Shows only a centered status label; the user has no controls, so the form lives just for the
/// length of the login attempt.
/// </summary>
sealed class FlickrLoginForm
    : SkinnedForm
{
    System.ComponentModel.IContainer components;
    System.Windows.Forms.Label messageLabel;
    FlickrConnector fc;
    /// <summary>
    /// Stays null after a successful login; after a Cancel result it holds the exception that
    /// stopped the attempt, including the one for no connection.
    /// </summary>
    public Exception LoginError;

    /// <summary>
    /// Uses the connector supplied by the application-wide AppServices instance.
    /// </summary>
    public FlickrLoginForm()
        : this(AppServices.Instance.GetFlickrConnector())
    {
    }

    public FlickrLoginForm(FlickrConnector fc)
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponents();

        this.fc = fc;
        // This overrides the designer's "Provider Login" text. The next line reuses the new title,
        // so a provider name of "Flickr" gives the title "Flickr Login" and the label
        // "Authenticating Flickr Login...".
        this.Text = string.Format("{0} Login", fc.FriendlyProviderName);
        this.messageLabel.Text = string.Format("Authenticating {0}...", this.Text);
    }

    /// <summary>
    /// Release used resources.
    /// </summary>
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponents()
    {
        this.messageLabel = new System.Windows.Forms.Label();
        this.ContainerPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // ContainerPanel
        // 
        this.ContainerPanel.Controls.Add(this.messageLabel);
        this.ContainerPanel.Size = new System.Drawing.Size(290, 38);
        // 
        // messageLabel
        // 
        this.messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.messageLabel.Location = new System.Drawing.Point( 0, 0 );
        this.messageLabel.Name = "messageLabel";
        this.messageLabel.Size = new System.Drawing.Size(290, 38);
        this.messageLabel.TabIndex = 0;
        this.messageLabel.Text = "...";
        this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // FlickrLoginForm
        // 
        this.CanClose = false;
        this.CanSize = false;
        this.ClientSize = new System.Drawing.Size(300, 70);
        this.MaximizeBox = false;
        this.MaximumSize = new System.Drawing.Size(1290, 745);
        this.MinimizeBox = false;
        this.Name = "TDesignerProviderLogin";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Provider Login";
        this.ContainerPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // The login work below runs on the UI thread and blocks it. Pumping pending messages first
        // lets the newly shown form and its label paint before the wait starts.
        Application.DoEvents();

        try
        {
            // Test internet connection
            if (!global::Dranefen.General.Networking.Connection.IsConnectedToInternet())
                throw new Exception("No internet connection available.");

            // Try to log in to Flickr
            fc.Test_Login();

            // Return success
            this.DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            this.LoginError = ex;
            this.DialogResult = DialogResult.Cancel;
        }

        // Closes in both outcomes, so the dialog never stays open after the attempt.
        this.Close();
    }
}
