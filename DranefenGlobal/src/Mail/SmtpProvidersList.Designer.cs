using System;
using System.Net;
using System.Net.Security;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Dranefen.General;
using Dranefen.General.Mail;
using Dranefen.General.Web;

using Dranefen.GUI;
using ControlsList = Dranefen.GUI.Controls.ControlsList;
using Panel = System.Windows.Forms.Panel;

namespace Dranefen.Global.Mail
{
	public class SmtpProvidersList : UserControl
	{
		public event EventHandler<SmtpProviderEventArgs> ProviderSelected;

		void OnProviderSelected(object sender, SmtpProviderEventArgs e) { if(ProviderSelected != null) ProviderSelected(sender, e); }
    
    WebDataPoster providersRequester;

    private System.ComponentModel.IContainer components;
    private TextBox tbName;
    private Label lName;
    private Dranefen.GUI.GroupBox gbProviders;
    private ControlsList clProviders;
    private PanelsHost ctPanels;
    private HostedPanel cpNoRecordsFound;
    private HostedPanel cpProviders;
    private Label lNoRecordsFound;
    private Dranefen.GUI.Button btnSearch;
    private Panel pnlSearch;

    static SecureString serverUsr = Dranefen.General.Cryptography.StringToSecureString("YOUR_SERVER_USER");
    static SecureString serverPswd = Dranefen.General.Cryptography.StringToSecureString("YOUR_SERVER_PASSWORD");
    static readonly string ServiceUrl = String.Format("{0}mail.asmx/GetProviders", MainApplication.ServicesBaseUrl);

    /// <summary>
    /// Initializes a new instance of the <see cref="SmtpProvidersList"/> class.
    /// </summary>
    public SmtpProvidersList()
    {
      InitializeComponent();
      InitializeWebRequest();
    }

    void InitializeWebRequest()
    {
      ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
      providersRequester = new WebDataPoster(ServiceUrl);
      providersRequester.StartSending += new EventHandler((e, i) => { });
      providersRequester.GotResponse += new EventHandler<WebDataPoster.ResponseEventArgs>(providersRequester_GotResponse);
      providersRequester.Error += new EventHandler<WebDataPoster.ExceptionEventArgs>(providersRequester_Error);
    }

    void btnSearch_Click(object sender, EventArgs e)
    {
      if (providersRequester != null) providersRequester.Abort();
      Cursor = Cursors.AppStarting;

      clProviders.Controls.Clear();

      providersRequester.ClearParameters();
      providersRequester.AddParameter("name", tbName.Text);
      providersRequester.BeginSend();
    }

    void providersRequester_Error(object sender, WebDataPoster.ExceptionEventArgs e)
    {
    }
    void providersRequester_GotResponse(object sender, WebDataPoster.ResponseEventArgs e)
    {
      if (InvokeRequired) { Invoke(new EventHandler<WebDataPoster.ResponseEventArgs>(providersRequester_GotResponse), sender, e); return; }

      string response = e.Response;

      SmtpProviders providers = null;
      if (!String.IsNullOrEmpty(response))
      {
        System.Xml.Serialization.XmlSerializer xmlSerializer = null;
        StringReader strReader = null;
        try
        {
          xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(SmtpProviders));
          strReader = new StringReader(response);
          providers = xmlSerializer.Deserialize(strReader) as SmtpProviders;
        }
        finally
        {
          if (strReader != null) strReader.Close();
          xmlSerializer = null;
        }
      }
      GetProvidersResults(providers);
    }
    void GetProvidersResults(SmtpProviders providers)
    {
      SmtpProvider provider;

      this.clProviders.Controls.Clear();
      if (providers == null || providers.Providers == null || providers.Providers.Count == 0)
      {
        this.ctPanels.SelectedPanel = this.cpNoRecordsFound;
      }
      else
      {
        int itemsCount = 0;
        SmtpProviderDetails smtpProviderDetails;
        foreach (SmtpProvider prv in providers.Providers)
        {
          provider = prv;
          if (!String.IsNullOrEmpty(tbName.Text))
          {
            if (!provider.Name.ToLower().Contains(tbName.Text.ToLower())) continue;
          }
          smtpProviderDetails = new SmtpProviderDetails(provider);
          smtpProviderDetails.ProviderSelected += new EventHandler<SmtpProviderEventArgs>(smtpProviderDetails_ProviderSelected);
          this.clProviders.Controls.Add(smtpProviderDetails);
          itemsCount++;
        }

        if (itemsCount > 0)
        {
          this.ctPanels.SelectedPanel = this.cpProviders;
        }
        else
        {
          this.ctPanels.SelectedPanel = this.cpNoRecordsFound;
        }
      }

      this.Cursor = Cursors.Default;
    }

    void smtpProviderDetails_ProviderSelected(object sender, SmtpProviderEventArgs e)
    {
      this.OnProviderSelected(this, new SmtpProviderEventArgs(e.Provider));
    }

    static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; }

		protected override void Dispose(bool disposing)
		{
      if (disposing)
      { 
        if (providersRequester != null)
        {
          providersRequester.Abort();
        }
      }
      if (disposing && (components != null))
			{
        components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
    private void InitializeComponent()
    {
      this.tbName = new System.Windows.Forms.TextBox();
      this.lName = new System.Windows.Forms.Label();
      this.btnSearch = new Dranefen.GUI.Button();
      this.gbProviders = new Dranefen.GUI.GroupBox();
      this.ctPanels = new Dranefen.GUI.PanelsHost();
      this.cpNoRecordsFound = new Dranefen.GUI.HostedPanel();
      this.lNoRecordsFound = new System.Windows.Forms.Label();
      this.cpProviders = new Dranefen.GUI.HostedPanel();
      this.clProviders = new Dranefen.GUI.Controls.ControlsList();
      this.pnlSearch = new System.Windows.Forms.Panel();
      this.gbProviders.SuspendLayout();
      this.ctPanels.SuspendLayout();
      this.cpNoRecordsFound.SuspendLayout();
      this.cpProviders.SuspendLayout();
      this.pnlSearch.SuspendLayout();
      this.SuspendLayout();
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.Location = new System.Drawing.Point(7, 25);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(204, 20);
      this.tbName.TabIndex = 0;
      this.lName.AutoSize = true;
      this.lName.Location = new System.Drawing.Point(4, 9);
      this.lName.Name = "lName";
      this.lName.Size = new System.Drawing.Size(242, 13);
      this.lName.TabIndex = 1;
      this.lName.Text = "Type the servie provider name that you would search:";
      this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSearch.Image = null;
      this.btnSearch.Location = new System.Drawing.Point(215, 24);
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Size = new System.Drawing.Size(80, 22);
      this.btnSearch.SkinPath = "/Sys/Templates/ButtonsSkins/DranefenAdminButton/Button.xml";
      this.btnSearch.TabIndex = 1;
      this.btnSearch.Text = "Search";
      this.btnSearch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
      this.gbProviders.CaptionColor = System.Drawing.Color.Black;
      this.gbProviders.Controls.Add(this.ctPanels);
      this.gbProviders.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbProviders.Location = new System.Drawing.Point(0, 53);
      this.gbProviders.Name = "gbProviders";
      this.gbProviders.Size = new System.Drawing.Size(300, 347);
      this.gbProviders.TabIndex = 2;
      this.gbProviders.Text = "Supported Mail Services Providers";
      this.ctPanels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ctPanels.Controls.Add(this.cpNoRecordsFound);
      this.ctPanels.Controls.Add(this.cpProviders);
      this.ctPanels.Location = new System.Drawing.Point(13, 17);
      this.ctPanels.Name = "ctPanels";
      this.ctPanels.SelectedIndex = 0;
      this.ctPanels.SelectedPanel = this.cpNoRecordsFound;
      this.ctPanels.Size = new System.Drawing.Size(274, 319);
      this.ctPanels.TabIndex = 1;
      this.cpNoRecordsFound.Controls.Add(this.lNoRecordsFound);
      this.cpNoRecordsFound.Image = null;
      this.cpNoRecordsFound.Location = new System.Drawing.Point(0, 0);
      this.cpNoRecordsFound.Name = "cpNoRecordsFound";
      this.cpNoRecordsFound.Size = new System.Drawing.Size(274, 319);
      this.cpNoRecordsFound.TabFontColor = System.Drawing.Color.Empty;
      this.cpNoRecordsFound.Text = "cpNoRecordsFound";
      this.lNoRecordsFound.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lNoRecordsFound.Location = new System.Drawing.Point(0, 0);
      this.lNoRecordsFound.Name = "lNoRecordsFound";
      this.lNoRecordsFound.Size = new System.Drawing.Size(274, 319);
      this.lNoRecordsFound.TabIndex = 0;
      this.lNoRecordsFound.Text = "No records found";
      this.lNoRecordsFound.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.cpProviders.Controls.Add(this.clProviders);
      this.cpProviders.Image = null;
      this.cpProviders.Location = new System.Drawing.Point(0, 0);
      this.cpProviders.Name = "cpProviders";
      this.cpProviders.Size = new System.Drawing.Size(274, 319);
      this.cpProviders.TabFontColor = System.Drawing.Color.Empty;
      this.cpProviders.Text = "cpProviders";
      this.clProviders.AutoScroll = true;
      this.clProviders.Dock = System.Windows.Forms.DockStyle.Fill;
      this.clProviders.Location = new System.Drawing.Point(0, 0);
      this.clProviders.MouseWheelOn = true;
      this.clProviders.Name = "cpProviders";
      this.clProviders.Size = new System.Drawing.Size(274, 319);
      this.clProviders.TabIndex = 0;
      this.clProviders.VerticalSpacing = 0;
      this.pnlSearch.Controls.Add(this.tbName);
      this.pnlSearch.Controls.Add(this.lName);
      this.pnlSearch.Controls.Add(this.btnSearch);
      this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlSearch.Location = new System.Drawing.Point(0, 0);
      this.pnlSearch.Name = "pnlSearch";
      this.pnlSearch.Size = new System.Drawing.Size(300, 53);
      this.pnlSearch.TabIndex = 4;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gbProviders);
      this.Controls.Add(this.pnlSearch);
      this.Name = "SmtpProvidersList";
      this.Size = new System.Drawing.Size(300, 400);
      this.gbProviders.ResumeLayout(false);
      this.ctPanels.ResumeLayout(false);
      this.cpNoRecordsFound.ResumeLayout(false);
      this.cpProviders.ResumeLayout(false);
      this.pnlSearch.ResumeLayout(false);
      this.pnlSearch.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
