/*
 * Shows one SMTP provider's fields in a group box and lets the user pick that provider. The
 * constructor builds the controls, then LoadProvider stores the provider and replaces the designer
 * placeholder texts with its name, country, homepage, description and remarks, keeping a
 * placeholder for any field that is null or empty. The select button raises ProviderSelected
 * carrying the stored provider, and the homepage link passes its text to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
	/// <summary>
	/// Shows the details of one provider. Provider stays null until LoadProvider runs, and until
	/// then the select button reports a null provider.
	/// </summary>
	public class SmtpProviderDetails : UserControl
	{
        #region Private members
        /// <summary>
        /// Backing delegate for ProviderSelected. It is null while nobody is subscribed.
        /// </summary>
        private EventHandler<SmtpProviderEventArgs> ProviderSelectedEvent;
        private SmtpProvider provider;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblNameTitle;
        private System.Windows.Forms.TextBox txtProviderName;
        private Dranefen.GUI.GroupBox groupProvider;
        private System.Windows.Forms.Label lblCountryTitle;
        private System.Windows.Forms.LinkLabel lblHomepageLink;
        private System.Windows.Forms.Label lblHomepageTitle;
        private System.Windows.Forms.Label lblDescriptionTitle;
        private System.Windows.Forms.Label lblRemarks;
        private System.Windows.Forms.Label lblRemarksTitle;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblProviderCountry;
        private Dranefen.GUI.Button btnSelectProvider;
        #endregion

        #region ProviderSelectedEvent
        /// <summary>
        /// The explicit add and remove accessors keep subscribers in the private
        /// ProviderSelectedEvent field, which OnProviderSelectedEvent then invokes directly.
        /// </summary>
        public event EventHandler<SmtpProviderEventArgs> ProviderSelected
        {
            add { ProviderSelectedEvent += value; }
            remove { ProviderSelectedEvent -= value; }
        }
        
        /// <summary>
        /// The null check skips raising when no handler is attached, because invoking a null
        /// delegate would throw a NullReferenceException.
        /// </summary>
        private void OnProviderSelectedEvent(object sender, SmtpProviderEventArgs e)
        {
            if (ProviderSelectedEvent != null)
            {
                ProviderSelectedEvent(sender, e);
            }
        }
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpProviderDetails"/> class.
        /// </summary>
        /// <param name="provider">The provider to show.</param>
        public SmtpProviderDetails(SmtpProvider provider)
        {
            // InitializeComponent must run first, because LoadProvider writes to the controls it
            // creates and those fields would still be null otherwise.
            InitializeComponent();
            LoadProvider(provider);
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Every detail control is placed inside groupProvider, which fills this control. The
        /// placeholder texts "Not available", "None" and "No description provided" are the same
        /// fallbacks that LoadProvider writes back for empty fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNameTitle = new System.Windows.Forms.Label();
            this.txtProviderName = new System.Windows.Forms.TextBox();
            this.groupProvider = new Dranefen.GUI.GroupBox();
            this.btnSelectProvider = new Dranefen.GUI.Button();
            this.lblProviderCountry = new System.Windows.Forms.Label();
            this.lblRemarks = new System.Windows.Forms.Label();
            this.lblRemarksTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblDescriptionTitle = new System.Windows.Forms.Label();
            this.lblHomepageLink = new System.Windows.Forms.LinkLabel();
            this.lblHomepageTitle = new System.Windows.Forms.Label();
            this.lblCountryTitle = new System.Windows.Forms.Label();
            this.groupProvider.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblNameTitle
            // 
            this.lblNameTitle.AutoSize = true;
            this.lblNameTitle.Location = new System.Drawing.Point(11, 22);
            this.lblNameTitle.Name = "lblNameTitle";
            this.lblNameTitle.Size = new System.Drawing.Size(38, 13);
            this.lblNameTitle.TabIndex = 0;
            this.lblNameTitle.Text = "";
            // 
            // txtProviderName
            // 
            this.txtProviderName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProviderName.Location = new System.Drawing.Point(78, 18);
            this.txtProviderName.Name = "txtProviderName";
            this.txtProviderName.ReadOnly = true;
            this.txtProviderName.Size = new System.Drawing.Size(209, 20);
            this.txtProviderName.TabIndex = 0;
            this.txtProviderName.Text = "Not available";
            // 
            // groupProvider
            // 
            this.groupProvider.CaptionColor = System.Drawing.Color.Black;
            this.groupProvider.Controls.Add(this.btnSelectProvider);
            this.groupProvider.Controls.Add(this.lblProviderCountry);
            this.groupProvider.Controls.Add(this.lblRemarks);
            this.groupProvider.Controls.Add(this.lblRemarksTitle);
            this.groupProvider.Controls.Add(this.lblDescription);
            this.groupProvider.Controls.Add(this.lblDescriptionTitle);
            this.groupProvider.Controls.Add(this.lblHomepageLink);
            this.groupProvider.Controls.Add(this.lblHomepageTitle);
            this.groupProvider.Controls.Add(this.lblCountryTitle);
            this.groupProvider.Controls.Add(this.txtProviderName);
            this.groupProvider.Controls.Add(this.lblNameTitle);
            this.groupProvider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupProvider.Location = new System.Drawing.Point(0, 0);
            this.groupProvider.Name = "groupProvider";
            this.groupProvider.Size = new System.Drawing.Size(300, 166);
            this.groupProvider.TabIndex = 2;
            this.groupProvider.Text = "";
            // 
            // btnSelectProvider
            // 
            this.btnSelectProvider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectProvider.Image = null;
            this.btnSelectProvider.Location = new System.Drawing.Point(211, 135);
            this.btnSelectProvider.Name = "btnSelectProvider";
            this.btnSelectProvider.Size = new System.Drawing.Size(80, 22);
            this.btnSelectProvider.SkinPath = "System";
            this.btnSelectProvider.TabIndex = 1;
            this.btnSelectProvider.Text = "";
            this.btnSelectProvider.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnSelectProvider.Click += new System.EventHandler(this.btnSelectProvider_Click);
            // 
            // lblProviderCountry
            // 
            this.lblProviderCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProviderCountry.Location = new System.Drawing.Point(78, 41);
            this.lblProviderCountry.Name = "lblProviderCountry";
            this.lblProviderCountry.Size = new System.Drawing.Size(209, 13);
            this.lblProviderCountry.TabIndex = 10;
            this.lblProviderCountry.Text = "Not available";
            // 
            // lblRemarks
            // 
            this.lblRemarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRemarks.Location = new System.Drawing.Point(78, 98);
            this.lblRemarks.Name = "lblRemarks";
            this.lblRemarks.Size = new System.Drawing.Size(209, 30);
            this.lblRemarks.TabIndex = 9;
            this.lblRemarks.Text = "None";
            // 
            // lblRemarksTitle
            // 
            this.lblRemarksTitle.AutoSize = true;
            this.lblRemarksTitle.Location = new System.Drawing.Point(11, 98);
            this.lblRemarksTitle.Name = "lblRemarksTitle";
            this.lblRemarksTitle.Size = new System.Drawing.Size(52, 13);
            this.lblRemarksTitle.TabIndex = 8;
            this.lblRemarksTitle.Text = "";
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.Location = new System.Drawing.Point(78, 79);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(209, 13);
            this.lblDescription.TabIndex = 7;
            this.lblDescription.Text = "No description provided";
            // 
            // lblDescriptionTitle
            // 
            this.lblDescriptionTitle.AutoSize = true;
            this.lblDescriptionTitle.Location = new System.Drawing.Point(11, 79);
            this.lblDescriptionTitle.Name = "lblDescriptionTitle";
            this.lblDescriptionTitle.Size = new System.Drawing.Size(63, 13);
            this.lblDescriptionTitle.TabIndex = 6;
            this.lblDescriptionTitle.Text = "";
            // 
            // lblHomepageLink
            // 
            this.lblHomepageLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHomepageLink.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.lblHomepageLink.Location = new System.Drawing.Point(78, 59);
            this.lblHomepageLink.Name = "lblHomepageLink";
            this.lblHomepageLink.Size = new System.Drawing.Size(209, 14);
            this.lblHomepageLink.TabIndex = 5;
            this.lblHomepageLink.Text = "Not available";
            this.lblHomepageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblHomepageLink_LinkClicked);
            // 
            // lblHomepageTitle
            // 
            this.lblHomepageTitle.AutoSize = true;
            this.lblHomepageTitle.Location = new System.Drawing.Point(11, 60);
            this.lblHomepageTitle.Name = "lblHomepageTitle";
            this.lblHomepageTitle.Size = new System.Drawing.Size(62, 13);
            this.lblHomepageTitle.TabIndex = 4;
            this.lblHomepageTitle.Text = "";
            // 
            // lblCountryTitle
            // 
            this.lblCountryTitle.AutoSize = true;
            this.lblCountryTitle.Location = new System.Drawing.Point(11, 41);
            this.lblCountryTitle.Name = "lblCountryTitle";
            this.lblCountryTitle.Size = new System.Drawing.Size(46, 13);
            this.lblCountryTitle.TabIndex = 2;
            this.lblCountryTitle.Text = "";
            // 
            // SmtpProviderDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupProvider);
            this.Name = "SmtpProviderDetails";
            this.Size = new System.Drawing.Size(300, 166);
            this.groupProvider.ResumeLayout(false);
            this.groupProvider.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

		#region Public properties	
		/// <summary>
		/// Gets the current provider displayed in control
		/// </summary>
        public SmtpProvider Provider
        {
            get
            {
                return this.provider;
            }
        }
		
		/// <summary>
		/// Attaches an SmtpProvider object to the control
		/// </summary>
        private void LoadProvider(SmtpProvider prov)
        {
            // prov must not be null, because its Name is read right away.
            this.provider = prov;
            // For example, a provider named Mailhost gives the caption "&Provider details for:
            // Mailhost".
            this.groupProvider.Text = String.Format("&Provider details for: {0}", prov.Name);
            this.txtProviderName.Text = prov.Name;
            // An empty or missing country shows "Not available", the same text as the designer
            // default.
            this.lblProviderCountry.Text = (String.IsNullOrEmpty(prov.Country) ? "Not available" : prov.Country);

            if (String.IsNullOrEmpty(prov.Homepage))
            {
                this.lblHomepageLink.Text = "Not available";
                // An empty link area leaves the placeholder text unclickable, so LinkClicked never
                // tries to open it.
                this.lblHomepageLink.LinkArea = new LinkArea(0, 0);
            }
            else                
            {
                this.lblHomepageLink.Text = prov.Homepage;
                // The link covers the whole text. For example, a homepage of 20 characters gives
                // LinkArea(0, 20).
                this.lblHomepageLink.LinkArea = new LinkArea(0, lblHomepageLink.Text.Length);
            }

            // Description and remarks follow the same rule as country, so a null or empty value
            // falls back to the designer's placeholder text.
            this.lblDescription.Text = (String.IsNullOrEmpty(prov.Description) ? "No description provided" : prov.Description);
            this.lblRemarks.Text = (String.IsNullOrEmpty(prov.Remarks) ? "None" : prov.Remarks);
        }
		#endregion
		
		#region Event handlers
        /// <summary>
        /// Each click wraps the provider stored by LoadProvider in a new SmtpProviderEventArgs.
        /// </summary>
        private void btnSelectProvider_Click(object sender, EventArgs e)
        {
            // The sender passed on is the button, not this control.
            this.OnProviderSelectedEvent(sender, new SmtpProviderEventArgs(this.provider));
        }

        private void lblHomepageLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start hands the homepage text to the shell, which opens it with its
                // associated program. Any failure is swallowed, so the click then does nothing.
                Process p = Process.Start(this.lblHomepageLink.Text);
            }
            catch
            {}
        }
		#endregion
	}
}
