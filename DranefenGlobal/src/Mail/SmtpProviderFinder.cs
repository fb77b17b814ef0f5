/*
 * Modal dialog for picking an SMTP provider from an embedded SmtpProvidersList. When the list
 * raises ProviderSelected, the handler stores that provider, sets the result to OK and closes the
 * dialog. Cancel or Esc closes it with Cancel instead. Callers show it with ShowDialog and read
 * SelectedProvider after an OK result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Panel = System.Windows.Forms.Panel;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
	/// <summary>
	/// The list and the 30-pixel button strip are placed in ContainerPanel, which SkinnedForm
	/// provides.
	/// </summary>
	public class SmtpProviderFinder : SkinnedForm
	{
        #region Private members
        /// <summary>
        /// Stays null unless a provider was picked, so it is still null after Cancel.
        /// </summary>
        private SmtpProvider foundProvider = null;
        private System.ComponentModel.IContainer components;
		private SmtpProvidersList providersList;
        private Panel btnPanel;
        private Dranefen.GUI.Button btnCancel;
        #endregion
        		
		/// <summary>
		/// Gets the selected provider
		/// </summary>
        public SmtpProvider SelectedProvider {
            get {
                return this.foundProvider;
            }
        }

        #region Event handlers
        private void providersList_ProviderSelected(object sender, SmtpProviderEventArgs e)
        {
            // Store the provider before closing so that a caller reading SelectedProvider after
            // ShowDialog returns OK gets it.
            this.foundProvider = e.Provider;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
			// The button's own DialogResult and CancelButton also give Cancel when Esc is pressed.
			this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
		#endregion
		
        #region Initialization and disposing
        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpProviderFinder"/> class.
        /// </summary>
        public SmtpProviderFinder()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) ){
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        #region InitializeComponent
        /// <summary>
        /// providersList is added before btnPanel. WinForms docks from the last child added, so the
        /// bottom panel takes its strip first and the Fill list gets the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
			this.btnPanel = new Panel();
            this.btnCancel = new Dranefen.GUI.Button();
            this.providersList = new SmtpProvidersList();
            this.ContainerPanel.SuspendLayout();
            this.btnPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SmtpProviderFinder
            // 
            this.ContainerPanel.Controls.Add(providersList);
            this.ContainerPanel.Controls.Add(this.btnPanel);            
            this.ContainerPanel.Size = new System.Drawing.Size(290, 368);
            // 
            // providersList
            // 
            this.providersList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.providersList.Location = new System.Drawing.Point(0, 0);
            this.providersList.Name = "providersList";
            this.providersList.Size = new System.Drawing.Size(290, 338);
            this.providersList.TabIndex = 1;
			this.providersList.ProviderSelected += new EventHandler<SmtpProviderEventArgs>(providersList_ProviderSelected);
            // 
            // btnPanel
            // 
			this.btnPanel.Controls.Add(this.btnCancel);
			this.btnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.btnPanel.Location = new System.Drawing.Point(0, 338);
			this.btnPanel.Name = "btnPanel";
			this.btnPanel.Size = new System.Drawing.Size(290, 30);
			this.btnPanel.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = null;
			this.btnCancel.Location = new System.Drawing.Point(206, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.SkinPath = "System";
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
            //
			//SmtpProviderDetailsForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(300, 400);
			this.MinimumSize = new System.Drawing.Size(300, 400);
			this.Name = "SmtpProvidersDetailsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SMTP server search";
			this.ContainerPanel.ResumeLayout(false);
			this.btnPanel.ResumeLayout(false);
            this.btnPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
