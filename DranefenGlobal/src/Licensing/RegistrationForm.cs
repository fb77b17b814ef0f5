/*
 * A dialog that either shows the stored licence read-only and offers to remove it, or collects
 * name, email and serial and hands them to the controller to save. The constructor stores the
 * controller and its target product, then ShowLicense picks one of the two layouts and records the
 * choice in showInTrial. okButton_Click reads showInTrial to decide between removing and
 * registering. The cancel button and the buy link close the dialog or open the purchase page
 * without changing the licence.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace Dranefen.Global.Licensing
{
	public class RegistrationForm : GUI.SkinnedForm
	{
        /// <summary>
        /// Set by ShowLicense. It is true when a valid licence is displayed and OK acts as the
        /// remove-licence button. It is false when the fields are editable for a new registration.
        /// </summary>
        private bool showInTrial;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationForm"/> class for the product
        /// of the controller.
        /// </summary>
        /// <param name="controller">The controller that holds and stores the licence.</param>
        public RegistrationForm(LicensingController controller)
        {
            // InitializeComponent must run first because ShowLicense writes to the controls it
            // creates. The product must be stored before okButton_Click builds a licence from it.
            InitializeComponent();
            SetProduct(controller.TargetProduct);
            SetController(controller);
            ShowLicense();
        }

        public ProductData Product
        {
            get { return product;}
        }

        private void SetProduct(ProductData product)
        {
            this.product = product;
        }

        public LicensingController Controller
        {
            get { return controller; }
        }

        private void SetController(LicensingController controller)
        {
            this.controller = controller;
        }

         #region GUI

        private IContainer components;
		private Label label_firstName;
		private TextBox textBox_lastName;
		private Label label_lastName;
		private TextBox textBox_firstName;
		private GUI.Button okButton;
		private TextBox textBox_serialNumber;
		private Label label_serialNumber;
		private GUI.Button cancelButton;
		private TextBox textBox_email;
		private Label label_email;
        private PictureBox pictureBox1;
        private GUI.GroupBox groupBox_customerInformation;
        private LinkLabel linkLabel_buy;
        private ProductData product;
        private LicensingController controller;
        
        /// <summary>
        /// Controller.License.Valid calls SerialBasedLicense.Validate in runtime mode. That runs
        /// only the offline checks, and it throws on a mismatch instead of returning false.
        /// </summary>
        private void ShowLicense()
        {
            // Each check guards the next dereference. With no controller, no licence, or a licence
            // that is not valid, the form shows the empty registration layout.
            if (Controller != null && Controller.License != null && Controller.License.Valid)
            {
                SerialBasedLicense license = Controller.License;

                textBox_firstName.Text = license.Client.FirstName;
                textBox_firstName.ReadOnly = true;

                textBox_lastName.Text = license.Client.LastName;
                textBox_lastName.ReadOnly = true;

                textBox_email.Text = license.Client.Email;
                textBox_email.ReadOnly = true;

                textBox_serialNumber.Text = license.SerialKey;
                textBox_serialNumber.ReadOnly = true;

                // A valid licence is shown with every field read-only. OK becomes the
                // clear-licence button, and the buy link is hidden.
                this.okButton.Text = Strings.LicenseFormClearLicenseButton;
                this.cancelButton.Text = Strings.LicenseFormCancelButton;
                showInTrial = true;

                linkLabel_buy.Visible = false;
            }
            else
            {
                textBox_firstName.Text = string.Empty;
                textBox_firstName.ReadOnly = false;

                textBox_lastName.Text = string.Empty;
                textBox_lastName.ReadOnly = false;

                textBox_email.Text = string.Empty;
                textBox_email.ReadOnly = false;

                textBox_serialNumber.Text = string.Empty;
                textBox_serialNumber.ReadOnly = false;

                // In trial mode, cancel continues the trial and the buy link text includes the
                // remaining trial days. Otherwise cancel means going without a licence.
                this.cancelButton.Text = MainApplication.Configuration.InTrialMode ? Strings.LicenseFormCancelTrialButton : Strings.LicenseFormNoLicenseButton;
                this.okButton.Text = Strings.LicenseFormRegisterButton;
                linkLabel_buy.Visible = true;
                linkLabel_buy.Text = MainApplication.Configuration.InTrialMode ? string.Format(Strings.LicenseFormTrialBuyButton, MainApplication.Configuration.DaysLeftForTrial): Strings.LicenseFormBuyButton;
                // The link covers the last 8 characters of whichever text was chosen, so both
                // strings must end in the clickable phrase. For example, a 34-character text such
                // as "Sorry, trial has expired. Buy now." gives LinkArea(26, 8), which is "Buy
                // now.".
                linkLabel_buy.LinkArea = new LinkArea(linkLabel_buy.Text.Length - 8, 8);
                showInTrial = false;
            }
        }

        /// <summary>
        /// In remove mode, the dialog closes with OK whichever answer the user gives. In register
        /// mode, a new SerialBasedLicense is built from the typed client data and a fresh hardware
        /// description, and it computes its own serial and activation key. The typed serial goes to
        /// Controller.SaveLicense alongside that licence. On InvalidLicenseException the dialog
        /// stays open so the input can be corrected.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
        InvalidLicenseException exception;

            Cursor = Cursors.WaitCursor;

            if (showInTrial)
            {
                GUI.DialogResultType result = GUI.MsgBox.Show(Strings.LicenseFormRemoveLicenseQuestion,
                    Strings.LicenseFormRemoveLicenseCaption, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2, this);

                // Button2 (No) is the default, so pressing Enter keeps the licence.
                if (result == GUI.DialogResultType.Yes)
                {
                    Controller.RemoveLicense();
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                try
                {
                    SerialBasedLicense license = new SerialBasedLicense(this.Product,
                        new ClientData(this.textBox_firstName.Text, textBox_lastName.Text, this.textBox_email.Text), new HardwareLockData());
                    Controller.SaveLicense(license, this.textBox_serialNumber.Text);

                    GUI.MsgBox.Show(string.Format(Strings.LicenseFormRegistrationOK, this.Product.Name), Strings.LicenseFormRegistrationOKTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Information, this);

                    DialogResult = DialogResult.OK;
                    Close();
                }
                catch (InvalidLicenseException ex)
                {
                    // The failure message combines the product name with the exception text, and
                    // the form is left open for another attempt.
                    exception = ex;

                    GUI.MsgBox.Show(string.Format(Strings.LicenseFormRegistrationFailed, this.Product.Name, exception.Message),
                        Strings.LicenseFormRegistrationFailedTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Error, this);
                }
            }

            Cursor = Cursors.Default;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Opens the purchase URL through the shell. Any error starting it is ignored, and the
        /// dialog stays as it was.
        /// </summary>
        private void linkLabel_OKClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(URLs.BuyOnline);
            }
            catch { }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion Dispose 
       
        /// <summary>
        /// Builds and positions the controls and wires the OK, cancel and link handlers. The button
        /// and link texts set here are overwritten by ShowLicense right after construction.
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
            this.label_firstName = new System.Windows.Forms.Label();
            this.textBox_firstName = new System.Windows.Forms.TextBox();
            this.textBox_lastName = new System.Windows.Forms.TextBox();
            this.label_lastName = new System.Windows.Forms.Label();
            this.textBox_email = new System.Windows.Forms.TextBox();
            this.label_email = new System.Windows.Forms.Label();
            this.textBox_serialNumber = new System.Windows.Forms.TextBox();
            this.label_serialNumber = new System.Windows.Forms.Label();
            this.okButton = new Dranefen.GUI.Button();
            this.cancelButton = new Dranefen.GUI.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox_customerInformation = new Dranefen.GUI.GroupBox();
            this.linkLabel_buy = new System.Windows.Forms.LinkLabel();
            this.ContainerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox_customerInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.linkLabel_buy);
            this.ContainerPanel.Controls.Add(this.groupBox_customerInformation);
            this.ContainerPanel.Controls.Add(this.pictureBox1);
            this.ContainerPanel.Controls.Add(this.cancelButton);
            this.ContainerPanel.Controls.Add(this.okButton);
            this.ContainerPanel.Size = new System.Drawing.Size(359, 173);
            // 
            // label_firstName
            // 
            this.label_firstName.AutoSize = true;
            this.label_firstName.Location = new System.Drawing.Point(11, 22);
            this.label_firstName.Name = "label_firstName";
            this.label_firstName.Size = new System.Drawing.Size(62, 13);
            this.label_firstName.TabIndex = 0;
            this.label_firstName.Text = "First Name:";
            // 
            // textBox_firstName
            // 
            this.textBox_firstName.Location = new System.Drawing.Point(71, 18);
            this.textBox_firstName.Name = "textBox_firstName";
            this.textBox_firstName.Size = new System.Drawing.Size(100, 20);
            this.textBox_firstName.TabIndex = 0;
            // 
            // textBox_lastName
            // 
            this.textBox_lastName.Location = new System.Drawing.Point(244, 18);
            this.textBox_lastName.Name = "textBox_lastName";
            this.textBox_lastName.Size = new System.Drawing.Size(100, 20);
            this.textBox_lastName.TabIndex = 1;
            // 
            // label_lastName
            // 
            this.label_lastName.AutoSize = true;
            this.label_lastName.Location = new System.Drawing.Point(177, 22);
            this.label_lastName.Name = "label_lastName";
            this.label_lastName.Size = new System.Drawing.Size(61, 13);
            this.label_lastName.TabIndex = 2;
            this.label_lastName.Text = "Last Name:";
            // 
            // textBox_email
            // 
            this.textBox_email.Location = new System.Drawing.Point(71, 40);
            this.textBox_email.Name = "textBox_email";
            this.textBox_email.Size = new System.Drawing.Size(273, 20);
            this.textBox_email.TabIndex = 2;
            // 
            // label_email
            // 
            this.label_email.AutoSize = true;
            this.label_email.Location = new System.Drawing.Point(11, 44);
            this.label_email.Name = "label_email";
            this.label_email.Size = new System.Drawing.Size(35, 13);
            this.label_email.TabIndex = 4;
            this.label_email.Text = "Email:";
            // 
            // textBox_serialNumber
            // 
            this.textBox_serialNumber.Location = new System.Drawing.Point(71, 62);
            this.textBox_serialNumber.Name = "textBox_serialNumber";
            this.textBox_serialNumber.Size = new System.Drawing.Size(273, 20);
            this.textBox_serialNumber.TabIndex = 3;
            // 
            // label_serialNumber
            // 
            this.label_serialNumber.AutoSize = true;
            this.label_serialNumber.Location = new System.Drawing.Point(11, 66);
            this.label_serialNumber.Name = "label_serialNumber";
            this.label_serialNumber.Size = new System.Drawing.Size(37, 13);
            this.label_serialNumber.TabIndex = 6;
            this.label_serialNumber.Text = "Serial:";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.okButton.Image = null;
            this.okButton.Location = new System.Drawing.Point(275, 147);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 22);
            this.okButton.SkinPath = "ButtonBackSmall.png";
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.cancelButton.Image = null;
            this.cancelButton.Location = new System.Drawing.Point(193, 147);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 22);
            this.cancelButton.SkinPath = "ButtonBackSmall.png";
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(117, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(133, 43);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // groupBox_customerInformation
            // 
            this.groupBox_customerInformation.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.groupBox_customerInformation.Controls.Add(this.label_firstName);
            this.groupBox_customerInformation.Controls.Add(this.textBox_firstName);
            this.groupBox_customerInformation.Controls.Add(this.label_lastName);
            this.groupBox_customerInformation.Controls.Add(this.textBox_lastName);
            this.groupBox_customerInformation.Controls.Add(this.textBox_serialNumber);
            this.groupBox_customerInformation.Controls.Add(this.label_email);
            this.groupBox_customerInformation.Controls.Add(this.label_serialNumber);
            this.groupBox_customerInformation.Controls.Add(this.textBox_email);
            this.groupBox_customerInformation.Location = new System.Drawing.Point(1, 49);
            this.groupBox_customerInformation.Name = "groupBox_customerInformation";
            this.groupBox_customerInformation.Size = new System.Drawing.Size(358, 93);
            this.groupBox_customerInformation.TabIndex = 11;
            this.groupBox_customerInformation.Text = "Customer information";
            // 
            // linkLabel_buy
            // 
            this.linkLabel_buy.ForeColor = System.Drawing.Color.Red;
            this.linkLabel_buy.LinkArea = new System.Windows.Forms.LinkArea(23, 8);
            this.linkLabel_buy.Location = new System.Drawing.Point(3, 151);
            this.linkLabel_buy.Name = "linkLabel_buy";
            this.linkLabel_buy.Size = new System.Drawing.Size(184, 18);
            this.linkLabel_buy.TabIndex = 2;
            this.linkLabel_buy.TabStop = true;
            this.linkLabel_buy.Text = "Sorry, trial has expired. Buy now.";
            this.linkLabel_buy.UseCompatibleTextRendering = true;
            this.linkLabel_buy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_OKClicked);
            // 
            // RegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanClose = false;
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(369, 205);
            this.Name = "RegistrationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Registration";
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox_customerInformation.ResumeLayout(false);
            this.groupBox_customerInformation.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion GUI
    }
}
