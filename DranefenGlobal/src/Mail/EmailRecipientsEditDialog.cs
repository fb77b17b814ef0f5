/*
 * Shows a modal skinned form that holds a recipients editor, with its recipient-type column
 * hidden, above an OK/Cancel bar. OK asks the editor whether its entries are valid. If they are
 * not, a message box appears and the dialog stays open. If they are, the list is stored, handed to
 * GlobalConfiguration.UpdateTypedAddresses, and the form closes with DialogResult.OK. Enter and
 * Escape reach the same handlers through AcceptButton and CancelButton.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI;
using Panel = System.Windows.Forms.Panel;
using Button = Dranefen.GUI.Button;

namespace Dranefen.Global.Mail
{
    /// <summary>
    /// Modal dialog around the recipients list. OK is accepted only when every row has an address.
    /// </summary>
    public class EmailRecipientsEditDialog : SkinnedForm
    {
        private IContainer components;
        private Panel panelBottom;
        /// <summary>
        /// The OK handler reads both the validity flag and the recipient list from this editor.
        /// </summary>
        private EmailRecipentsEditor emailRecipentsEditor;
        private Button btnCancel;
        private Button btnOk;
        private Label labelTypedAddresses;
        /// <summary>
        /// Set only by a successful OK, which also passes the list to UpdateTypedAddresses for
        /// later suggestions.
        /// </summary>
        private ICollection<RecipientData> recipients;


        /// <summary>
        /// Initializes a new instance of the <see cref="EmailRecipientsEditDialog"/> class.
        /// </summary>
        public EmailRecipientsEditDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on the managed path, because finalizer-time disposal
            // must not touch other managed objects.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBottom = new Panel();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.emailRecipentsEditor = new EmailRecipentsEditor();
            this.labelTypedAddresses = new Label();
            this.ContainerPanel.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.emailRecipentsEditor);
            this.ContainerPanel.Controls.Add(this.labelTypedAddresses);
            this.ContainerPanel.Controls.Add(this.panelBottom);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.btnOk);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 283);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(468, 30);
            this.panelBottom.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = null;
            this.btnCancel.Location = new System.Drawing.Point(302, 4);
            this.btnCancel.Name = "buttonCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 22);
            this.btnCancel.SkinPath = "Buttons\\01";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "[Cancel]";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnCancel.Click += this.btnCancel_Click;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOk.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.btnOk.Image = null;
            this.btnOk.Location = new System.Drawing.Point(384, 4);
            this.btnOk.Name = "buttonOk";
            this.btnOk.Size = new System.Drawing.Size(80, 22);
            this.btnOk.SkinPath = "Buttons\\01";
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "[Ok]";
            this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnOk.Click += (sender, e) =>
            {
                if (!this.emailRecipentsEditor.RecipientsValid)
                {
                    MsgBox.Show("Some of the entered E-Mail addresses are not valid.\r\n" +
                                "Please correct and retry.", "Invalid E-Mail Address(es)", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk, this);
                }
                else
                {
                    this.recipients = this.emailRecipentsEditor.GetRecipients();
                    GlobalConfiguration.UpdateTypedAddresses(this.recipients);
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            };
            // 
            // emailRecipentsEditor
            // 
            this.emailRecipentsEditor.Dock = DockStyle.Fill;
            this.emailRecipentsEditor.Location = new System.Drawing.Point(0, 20);
            this.emailRecipentsEditor.Name = "emailRecipentsEditor";
            this.emailRecipentsEditor.ShowRecipientType = false;
            this.emailRecipentsEditor.Size = new System.Drawing.Size(468, 263);
            this.emailRecipentsEditor.TabIndex = 0;
            // 
            // labelTypedAddresses
            // 
            this.labelTypedAddresses.Dock = DockStyle.Top;
            this.labelTypedAddresses.Location = new System.Drawing.Point(0, 0);
            this.labelTypedAddresses.Name = "labelTypedAddresses";
            this.labelTypedAddresses.Size = new System.Drawing.Size(468, 20);
            this.labelTypedAddresses.TabIndex = 3;
            this.labelTypedAddresses.Text = "E-Mail Recipients:";
            this.labelTypedAddresses.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EmailRecipientsEditDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(478, 345);
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "EmailRecipientsEditDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Recipients";
            this.ContainerPanel.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the recipients entered by the user.
        /// </summary>
        public ICollection<RecipientData> Recipients
        {
            // Null unless the dialog was closed with OK.
            get { return this.recipients; }
        }

        #endregion


        #region Button events

        /// <summary>
        /// Escape also lands here, because this button is the form's CancelButton.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Keeps Recipients null after a cancel.
            this.recipients = null;
            // On a modal form, a non-None DialogResult already ends ShowDialog.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion
    }
}
