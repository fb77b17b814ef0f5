/*
 * Runs a frob-based authorization for the provider chosen with the radio buttons and keeps the
 * resulting Auth for the caller. Clicking linkLabelTextUser fetches a frob and builds the
 * write-permission approval URL. It then pops a menu that opens that URL in a browser or copies
 * it, and either choice enables the bottom link. Clicking the bottom link dispatches on the
 * selected panel's index: at the start panel it exchanges the frob for a token and closes with OK.
 * The connector, frob and approval URL are shared fields, so the user link must be used before the
 * bottom link.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using Dranefen.General;
using Dranefen.GUI;
using Dranefen.FlickrServices;
using Panel = System.Windows.Forms.Panel;
using PictureBox = System.Windows.Forms.PictureBox;

public sealed class FlickrAuthForm : SkinnedForm
{
    private System.ComponentModel.IContainer components;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem toolStripMenuItem1;
    private ToolStripMenuItem toolStripMenuItem2;
    private LinkLabel linkCopyToClipboad;
    private Panel panel1;
    private PanelsHost PanelsHost1;
    private HostedPanel hostedPanelUserAction;
    private LinkLabel linkLabelTextUser;
    private HostedPanel hostedPanelWaitAuth;
    private Label labelWait;
    private HostedPanel hostedPanelTokenOk;
    private Label labelTokenOk;
    private HostedPanel hostedPanelTokenError;
    private Label labelTokenError;
    private Label labelErrorText;
    private Panel panel2;
    private PictureBox pictureBoxSrc;
    private PictureBox pictureBoxDest;
    private Label labelUploader;
    private Dranefen.GUI.RadioButton radioSrc;
    private Dranefen.GUI.RadioButton radioDest;
    private Label labelPermissions;
    private Label labelSeparator;
    /// <summary>
    /// Set by OpenBrowser_Click on the user link and read by the token exchange in
    /// PanelHost1_LinkClicked, together with frob.
    /// </summary>
    private FlickrConnector flickrConnector;
    private string frob;
    private PermissionLevels permission;
    private string approvalUrl;
    /// <summary>
    /// Stays null until Auth_GetToken returns a result; GetAuthorization hands it out.
    /// </summary>
    private Auth auth;
	
	public FlickrAuthForm()
    {
        this.InitializeComponent();
        // Starts on the user-action panel with the bottom link disabled, so no token exchange can
        // run before a frob exists.
        this.ChangeHostedPanel(this.hostedPanelUserAction, "Visions Album Creator", "Copy URL", false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlickrAuthForm));
        this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
        this.linkCopyToClipboad = new System.Windows.Forms.LinkLabel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.PanelsHost1 = new Dranefen.GUI.PanelsHost();
        this.hostedPanelUserAction = new Dranefen.GUI.HostedPanel();
        this.labelPermissions = new System.Windows.Forms.Label();
        this.linkLabelTextUser = new System.Windows.Forms.LinkLabel();
        this.labelErrorText = new System.Windows.Forms.Label();
        this.hostedPanelWaitAuth = new Dranefen.GUI.HostedPanel();
        this.labelWait = new System.Windows.Forms.Label();
        this.hostedPanelTokenOk = new Dranefen.GUI.HostedPanel();
        this.labelTokenOk = new System.Windows.Forms.Label();
        this.hostedPanelTokenError = new Dranefen.GUI.HostedPanel();
        this.labelTokenError = new System.Windows.Forms.Label();
        this.panel2 = new System.Windows.Forms.Panel();
        this.labelUploader = new System.Windows.Forms.Label();
        this.radioSrc = new Dranefen.GUI.RadioButton();
        this.radioDest = new Dranefen.GUI.RadioButton();
        this.pictureBoxSrc = new System.Windows.Forms.PictureBox();
        this.pictureBoxDest = new System.Windows.Forms.PictureBox();
        this.labelSeparator = new System.Windows.Forms.Label();
        this.ContainerPanel.SuspendLayout();
        this.contextMenu.SuspendLayout();
        this.panel1.SuspendLayout();
        this.PanelsHost1.SuspendLayout();
        this.hostedPanelUserAction.SuspendLayout();
        this.hostedPanelWaitAuth.SuspendLayout();
        this.hostedPanelTokenOk.SuspendLayout();
        this.hostedPanelTokenError.SuspendLayout();
        this.panel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSrc)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDest)).BeginInit();
        this.SuspendLayout();
        // 
        // ContainerPanel
        // 
        this.ContainerPanel.Controls.Add(this.panel1);
        this.ContainerPanel.Size = new System.Drawing.Size(422, 232);
        // 
        // contextMenu
        // 
        this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItem1,
        this.toolStripMenuItem2});
        this.contextMenu.Name = "contextMenu";
        this.contextMenu.Size = new System.Drawing.Size(254, 48);
        // 
        // toolStripMenuItem1
        // 
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        this.toolStripMenuItem1.Size = new System.Drawing.Size(253, 22);
        this.toolStripMenuItem1.Text = "Open Flickr permission page, and grant or deny permission.";
        this.toolStripMenuItem1.Click += new System.EventHandler(this.OpenBrowser_Click);
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Size = new System.Drawing.Size(253, 22);
        this.toolStripMenuItem2.Text = "Copy Flickr permission page to clipboard.";
        this.toolStripMenuItem2.Click += new System.EventHandler(this.CopyToClipBoard_Click);
        // 
        // linkCopyToClipboad
        // 
        this.linkCopyToClipboad.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.linkCopyToClipboad.Enabled = false;
        this.linkCopyToClipboad.Location = new System.Drawing.Point(0, 200);
        this.linkCopyToClipboad.Name = "linkCopyToClipboad";
        this.linkCopyToClipboad.Size = new System.Drawing.Size(422, 32);
        this.linkCopyToClipboad.TabIndex = 1;
        this.linkCopyToClipboad.TabStop = true;
        this.linkCopyToClipboad.Text = "Copy To Clipboard";
        this.linkCopyToClipboad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.linkCopyToClipboad.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.PanelHost1_LinkClicked);
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.PanelsHost1);
        this.panel1.Controls.Add(this.panel2);
        this.panel1.Controls.Add(this.linkCopyToClipboad);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(422, 232);
        this.panel1.TabIndex = 11;
        // 
        // PanelsHost1
        // 
        this.PanelsHost1.Controls.Add(this.hostedPanelUserAction);
        this.PanelsHost1.Controls.Add(this.hostedPanelWaitAuth);
        this.PanelsHost1.Controls.Add(this.hostedPanelTokenOk);
        this.PanelsHost1.Controls.Add(this.hostedPanelTokenError);
        this.PanelsHost1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.PanelsHost1.Location = new System.Drawing.Point(0, 33);
        this.PanelsHost1.Name = "PanelsHost1";
        this.PanelsHost1.SelectedIndex = 0;
        this.PanelsHost1.SelectedPanel = this.hostedPanelUserAction;
        this.PanelsHost1.Size = new System.Drawing.Size(422, 167);
        this.PanelsHost1.TabIndex = 0;
        // 
        // hostedPanelUserAction
        // 
        this.hostedPanelUserAction.Controls.Add(this.labelSeparator);
        this.hostedPanelUserAction.Controls.Add(this.radioDest);
        this.hostedPanelUserAction.Controls.Add(this.pictureBoxSrc);
        this.hostedPanelUserAction.Controls.Add(this.pictureBoxDest);
        this.hostedPanelUserAction.Controls.Add(this.radioSrc);
        this.hostedPanelUserAction.Controls.Add(this.labelPermissions);
        this.hostedPanelUserAction.Controls.Add(this.linkLabelTextUser);
        this.hostedPanelUserAction.Controls.Add(this.labelErrorText);
        this.hostedPanelUserAction.Image = null;
        this.hostedPanelUserAction.Location = new System.Drawing.Point(0, 0);
        this.hostedPanelUserAction.Name = "hostedPanelUserAction";
        this.hostedPanelUserAction.Size = new System.Drawing.Size(422, 167);
        this.hostedPanelUserAction.TabFontColor = System.Drawing.Color.Empty;
        this.hostedPanelUserAction.Text = "hostedPanel1";
        // 
        // labelPermissions
        // 
        this.labelPermissions.AutoSize = true;
        this.labelPermissions.Location = new System.Drawing.Point(120, 39);
        this.labelPermissions.Name = "labelPermissions";
        this.labelPermissions.Size = new System.Drawing.Size(45, 13);
        this.labelPermissions.TabIndex = 11;
        this.labelPermissions.Text = "Permissions:";
        // 
        // linkLabelTextUser
        // 
        this.linkLabelTextUser.Location = new System.Drawing.Point(67, 82);
        this.linkLabelTextUser.Name = "linkLabelTextUser";
        this.linkLabelTextUser.Size = new System.Drawing.Size(288, 20);
        this.linkLabelTextUser.TabIndex = 2;
        this.linkLabelTextUser.TabStop = true;
        this.linkLabelTextUser.Text = "In copied page check Vision Album Creator permissions and copy URL.";
        this.linkLabelTextUser.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.linkLabelTextUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenBrowser_Click);
        // 
        // labelErrorText
        // 
        this.labelErrorText.Location = new System.Drawing.Point(68, 126);
        this.labelErrorText.Name = "labelErrorText";
        this.labelErrorText.Size = new System.Drawing.Size(286, 33);
        this.labelErrorText.TabIndex = 4;
        this.labelErrorText.Text = "Sometimes your browser tries to automatically process this URL in the wrong way. " +
"If it fail please try another browser and and edit URL manually (copy-paste).";
        // 
        // hostedPanelWaitAuth
        // 
        this.hostedPanelWaitAuth.Controls.Add(this.labelWait);
        this.hostedPanelWaitAuth.Image = null;
        this.hostedPanelWaitAuth.Location = new System.Drawing.Point(0, 0);
        this.hostedPanelWaitAuth.Name = "hostedPanelWaitAuth";
        this.hostedPanelWaitAuth.Size = new System.Drawing.Size(422, 167);
        this.hostedPanelWaitAuth.TabFontColor = System.Drawing.Color.Empty;
        this.hostedPanelWaitAuth.Text = "hostedPanel1";
        // 
        // labelWait
        // 
        this.labelWait.Dock = System.Windows.Forms.DockStyle.Fill;
        this.labelWait.Location = new System.Drawing.Point(0, 0);
        this.labelWait.Name = "labelWait";
        this.labelWait.Size = new System.Drawing.Size(422, 167);
        this.labelWait.TabIndex = 5;
        this.labelWait.Text = "Please wait ... certifying your Flickr account.";
        this.labelWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // hostedPanelTokenOk
        // 
        this.hostedPanelTokenOk.Controls.Add(this.labelTokenOk);
        this.hostedPanelTokenOk.Image = null;
        this.hostedPanelTokenOk.Location = new System.Drawing.Point(0, 0);
        this.hostedPanelTokenOk.Name = "hostedPanelTokenOk";
        this.hostedPanelTokenOk.Size = new System.Drawing.Size(422, 167);
        this.hostedPanelTokenOk.TabFontColor = System.Drawing.Color.Empty;
        this.hostedPanelTokenOk.Text = "hostedPanel1";
        // 
        // labelTokenOk
        // 
        this.labelTokenOk.Dock = System.Windows.Forms.DockStyle.Fill;
        this.labelTokenOk.Location = new System.Drawing.Point(0, 0);
        this.labelTokenOk.Name = "labelTokenOk";
        this.labelTokenOk.Size = new System.Drawing.Size(422, 167);
        this.labelTokenOk.TabIndex = 6;
        this.labelTokenOk.Text = "Authorization valid";
        this.labelTokenOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // hostedPanelTokenError
        // 
        this.hostedPanelTokenError.Controls.Add(this.labelTokenError);
        this.hostedPanelTokenError.Image = null;
        this.hostedPanelTokenError.Location = new System.Drawing.Point(0, 0);
        this.hostedPanelTokenError.Name = "hostedPanelTokenError";
        this.hostedPanelTokenError.Size = new System.Drawing.Size(422, 167);
        this.hostedPanelTokenError.TabFontColor = System.Drawing.Color.Empty;
        this.hostedPanelTokenError.Text = "hostedPanel1";
        // 
        // labelTokenError
        // 
        this.labelTokenError.Dock = System.Windows.Forms.DockStyle.Fill;
        this.labelTokenError.Location = new System.Drawing.Point(0, 0);
        this.labelTokenError.Name = "labelTokenError";
        this.labelTokenError.Size = new System.Drawing.Size(422, 167);
        this.labelTokenError.TabIndex = 5;
        this.labelTokenError.Text = resources.GetString("labelTokenError.Text");
        this.labelTokenError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // panel2
        // 
        this.panel2.Controls.Add(this.labelUploader);
        this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
        this.panel2.Location = new System.Drawing.Point(0, 0);
        this.panel2.Name = "panel2";
        this.panel2.Size = new System.Drawing.Size(422, 33);
        this.panel2.TabIndex = 12;
        // 
        // labelUploader
        // 
        this.labelUploader.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.labelUploader.AutoSize = true;
        this.labelUploader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelUploader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(100)))), ((int)(((byte)(220)))));
        this.labelUploader.Location = new System.Drawing.Point(7, 8);
        this.labelUploader.Name = "labelUploader";
        this.labelUploader.Size = new System.Drawing.Size(218, 16);
        this.labelUploader.TabIndex = 16;
        this.labelUploader.Text = "Visions Album Creator";
        this.labelUploader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // radioButtonSource
        // 
        this.radioSrc.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.radioSrc.Checked = true;
        this.radioSrc.Location = new System.Drawing.Point(167, 37);
        this.radioSrc.Name = "radioButtonSource";
        this.radioSrc.Pushed = false;
        this.radioSrc.Size = new System.Drawing.Size(18, 16);
        this.radioSrc.SkinPath = "skins/Options/all.rbd";
        this.radioSrc.TabIndex = 12;
        this.radioSrc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // radioButtonDest
        // 
        this.radioDest.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.radioDest.Checked = false;
        this.radioDest.Location = new System.Drawing.Point(259, 37);
        this.radioDest.Name = "radioButtonDestination";
        this.radioDest.Pushed = false;
        this.radioDest.Size = new System.Drawing.Size(18, 16);
        this.radioDest.SkinPath = "skins/Options/all.rbd";
        this.radioDest.TabIndex = 12;
        this.radioDest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // picturebBoxSource
        // 
        this.pictureBoxSrc.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.pictureBoxSrc.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxSrc.Image = ImageResources.FlickrLogoB();
        this.pictureBoxSrc.Location = new System.Drawing.Point(278, 36);
        this.pictureBoxSrc.Name = "pictureBoxSource";
        this.pictureBoxSrc.Size = new System.Drawing.Size(25, 19);
        this.pictureBoxSrc.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pictureBoxSrc.TabIndex = 15;
        this.pictureBoxSrc.TabStop = false;
        this.pictureBoxSrc.Click += new System.EventHandler(this.pictureBoxSrc_Click);
        // 
        // picturebBoxDestination
        // 
        this.pictureBoxDest.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.pictureBoxDest.Cursor = System.Windows.Forms.Cursors.Hand;
        this.pictureBoxDest.Image = ImageResources.VisionAlbumLogo();
        this.pictureBoxDest.Location = new System.Drawing.Point(186, 31);
        this.pictureBoxDest.Name = "pictureBoxDest";
        this.pictureBoxDest.Size = new System.Drawing.Size(50, 28);
        this.pictureBoxDest.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pictureBoxDest.TabIndex = 13;
        this.pictureBoxDest.TabStop = false;
        this.pictureBoxDest.Click += new System.EventHandler(this.pictureBoxDest_Click);
        // 
        // labelSeparator
        // 
        this.labelSeparator.AutoSize = true;
        this.labelSeparator.Location = new System.Drawing.Point(240, 39);
        this.labelSeparator.Name = "labelSeparator";
        this.labelSeparator.Size = new System.Drawing.Size(17, 13);
        this.labelSeparator.TabIndex = 16;
        this.labelSeparator.Text = "";
        // 
        // FlickrAuthForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CanSize = false;
        this.ClientSize = new System.Drawing.Size(432, 264);
        this.MaximumSize = new System.Drawing.Size(1290, 745);
        this.Name = "FlickrOauth";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Flickr Authentication";
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FlickrOauth_Closed);
        this.Controls.SetChildIndex(this.ContainerPanel, 0);
        this.ContainerPanel.ResumeLayout(false);
        this.contextMenu.ResumeLayout(false);
        this.panel1.ResumeLayout(false);
        this.PanelsHost1.ResumeLayout(false);
        this.hostedPanelUserAction.ResumeLayout(false);
        this.hostedPanelUserAction.PerformLayout();
        this.hostedPanelWaitAuth.ResumeLayout(false);
        this.hostedPanelTokenOk.ResumeLayout(false);
        this.hostedPanelTokenError.ResumeLayout(false);
        this.panel2.ResumeLayout(false);
        this.panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSrc)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDest)).EndInit();
        this.ResumeLayout(false);

    }

    /// <summary>
    /// Switches the visible hosted panel and relabels the header and the bottom link; pCanStart
    /// decides whether that link can be clicked.
    /// </summary>
    private 	void ChangeHostedPanel(HostedPanel pHosted, string pTitle, string pMessage, bool pCanStart)
    {
        this.labelUploader.Text = pTitle;
        this.linkCopyToClipboad.Text = pMessage;
        this.linkCopyToClipboad.Enabled = pCanStart;
        this.PanelsHost1.SelectedPanel = pHosted;
    }

    /// <summary>
    /// On success it hands the next step to the bottom link by enabling it and disabling the user
    /// link. On failure it reverses both and calls itself again each time the user answers Yes.
    /// Clipboard.SetText throws on null or empty text, so that case also ends in the retry prompt.
    /// </summary>
    private 	void CopyToClipBoard_Click()
    {
        try
        {
            Clipboard.SetText(this.approvalUrl);
            this.linkCopyToClipboad.Enabled = true;
            this.linkLabelTextUser.Enabled = false;
        }
        catch
        {
            this.linkCopyToClipboad.Enabled = false;
            this.linkLabelTextUser.Enabled = true;
            DialogResultType result = MsgBox.Show("The URL could not be copied to the clipboard. Retry?", "Retry", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, this);
            if (result == DialogResultType.Yes)
            {
                this.CopyToClipBoard_Click();
            }
        }
    }

    public  Auth GetAuthorization()
    {
        return this.auth;
    }

    /// <summary>
    /// The flag records success. An empty frob or any exception leaves it false, and the finally
    /// block then switches panels and enables the bottom link.
    /// </summary>
    private 	void OpenBrowser_Click(object sender, LinkLabelLinkClickedEventArgs e)
    {
        bool flag = true;
        this.Cursor = Cursors.WaitCursor;
        try
        {
            this.flickrConnector = AppServices.SynchronizerConfiguration.CreateConnector(this.GetTargetProvider());
            this.frob = this.flickrConnector.Auth_GetFrob();
            if (string.IsNullOrEmpty(this.frob))
            {
                flag = false;
            }
            else
            {
                this.permission = PermissionLevels.Write;
                this.approvalUrl = this.flickrConnector.Auth_CreateApplicationApprovalUrl(this.frob, this.permission).ToString();
                // Pops the open/copy menu at the centre of the clicked link.
                this.contextMenu.Show(this.linkLabelTextUser, this.linkLabelTextUser.Width / 2, this.linkLabelTextUser.Height / 2);
                flag = true;
            }
        }
        catch
        {
            flag = false;
        }
        finally
        {
            if (!flag)
            {
                this.ChangeHostedPanel(this.hostedPanelTokenOk, "Flickr refused the authorization.", "Return to options", true);
            }
        }
        this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Failures of Process.Start are ignored. The finally block still enables the bottom link, so
    /// the user can go on after visiting the page by hand.
    /// </summary>
    private 	void OpenBrowser_Click(object sender, EventArgs e)
    {
        try
        {
            Process.Start(this.approvalUrl);
        }
        catch
        {
        }
        finally
        {
            this.linkLabelTextUser.Enabled = false;
            this.linkCopyToClipboad.Enabled = true;
        }
    }

    private 	void CopyToClipBoard_Click(object sender, EventArgs e)
    {
        this.CopyToClipBoard_Click();
    }

    /// <summary>
    /// The action depends on which hosted panel is showing. Index 0 is the user-action panel, as
    /// paired in InitializeComponent.
    /// </summary>
    private 	void PanelHost1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        int selectedIndex = this.PanelsHost1.SelectedIndex;
        switch (selectedIndex)
        {
            case 0:
                {
                    bool flag = true;
                    this.Cursor = Cursors.WaitCursor;
                    try
                    {
                        // Needs the connector and frob produced by the user-link handler.
                        this.auth = this.flickrConnector.Auth_GetToken(this.frob);
                        if (this.auth != null)
                        {
                            base.DialogResult = System.Windows.Forms.DialogResult.OK;
                            base.Close();
                        }
                    }
                    catch (FlickrException exception)
                    {
                        // Only this Flickr error code shows the error panel and clears the flag.
                        // Every other exception keeps the flag true, so the finally block shows
                        // the refusal panel.
                        if (exception.Code == 0x6c)
                        {
                            this.ChangeHostedPanel(this.hostedPanelTokenError, "The user is logged out of Flickr.", "Return to options", true);
                            flag = false;
                        }
                    }
                    catch { }
                    finally
                    {
                        if (flag)
                        {
                            this.ChangeHostedPanel(this.hostedPanelTokenOk, "Flickr refused the authorization.", "Return to options", true);
                        }
                    }
                    this.Cursor = Cursors.Default;
                    return;
                }
            case 1:
                {
                    base.DialogResult = System.Windows.Forms.DialogResult.OK;
                    base.Close();
                    return;
                }
            // Returns to the start state: the user link is clickable again and the bottom link is
            // disabled until a new URL is opened or copied.
            case 2:
            case 3:
                {
                    this.linkLabelTextUser.Enabled = true;
                    this.ChangeHostedPanel(this.hostedPanelUserAction, "Visions Album Creator", "Copy URL", false);
                    break;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Closing while the wait panel is shown still reports OK to the caller.
    /// </summary>
    private 	void FlickrOauth_Closed(object sender, FormClosedEventArgs e)
    {
        if (this.PanelsHost1.SelectedPanel == this.hostedPanelWaitAuth)
        {
            base.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }

    /// <summary>
    /// radioSrc starts checked, so the default is Flickr; checking radioDest selects Hq23.
    /// </summary>
    public 	TargetProvider GetTargetProvider()
    {
        if (!this.radioDest.Checked)
        {
            return TargetProvider.Flickr;
        }
        return TargetProvider.Hq23;
    }

    /// <summary>
    /// The logo clicks open each provider's web page through OpenUrl.
    /// </summary>
    private 	void pictureBoxSrc_Click(object sender, EventArgs e)
    {
        Dranefen.General.Web.Services.OpenUrl(@"www.flickr.com/thepool");
    }

    private 	void pictureBoxDest_Click(object sender, EventArgs e)
    {
        Dranefen.General.Web.Services.OpenUrl(@"www.photo-gallery.example");
    }
}
