/*
 * Renders one e-mail recipient as a row with a To/Cc/Bcc drop-down, an address box and a delete
 * link. It keeps a RecipientData object in step with the row. The combo box's SelectedIndexChanged
 * handler updates the recipient type, and the text box's TextChanged handler updates the address,
 * so the object is always current without a save step. Clicking the delete link removes the row
 * from its parent's Controls. The parent container reacts to that removal through its own events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
    public class EmailAddressEditor : UserControl
    {
        private IContainer components;
        private ComboBox comboRecipientType;
        private TextBox textAddress;
        private LinkLabel linkDelete;
        private Panel panelRecipientType;
        private Panel panelAddress;
        private Panel panelControls;
        private RecipientData recipientData;
        private bool showRecipientType;

        public EmailAddressEditor(RecipientType type, string address, bool showRecipientType)
        {
            InitializeComponent();
            // The data object must exist before the combo box and text box are set. Both of those
            // assignments fire change handlers that write into recipientData, and those handlers
            // would throw if it were still null.
            this.recipientData = new RecipientData(type, address);
            this.SetTypeToCombobox(type);
            this.textAddress.Text = address;
            // Address suggestions come from the configuration's typed-address list and are
            // filtered as the user types.
            this.textAddress.AutoCompleteCustomSource = MainApplication.Configuration.TypedAddresses;
            this.textAddress.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.textAddress.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.ShowRecipientType = showRecipientType;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.comboRecipientType = new ComboBox();
            this.textAddress = new TextBox();
            this.linkDelete = new LinkLabel();
            this.panelRecipientType = new Panel();
            this.panelAddress = new Panel();
            this.panelControls = new Panel();
            this.panelRecipientType.SuspendLayout();
            this.panelAddress.SuspendLayout();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboRecipientType
            // 
            this.comboRecipientType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboRecipientType.FormattingEnabled = true;
            this.comboRecipientType.Items.AddRange(new object[] { "To", "Cc", "Bcc" });
            this.comboRecipientType.Location = new System.Drawing.Point(3, 3);
            this.comboRecipientType.Name = "comboRecipientType";
            this.comboRecipientType.Size = new System.Drawing.Size(50, 21);
            this.comboRecipientType.TabIndex = 0;
            this.comboRecipientType.SelectedIndexChanged += (sender, e) =>
            {
                this.recipientData.RecipientType = this.GetSelectedType();
            };
            // 
            // textAddress
            // 
            this.textAddress.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textAddress.Location = new System.Drawing.Point(3, 3);
            this.textAddress.Name = "textAddress";
            this.textAddress.Size = new System.Drawing.Size(140, 20);
            this.textAddress.TabIndex = 0;
            this.textAddress.TextChanged += new EventHandler(this.textAddress_TextChanged);
            // 
            // linkDelete
            // 
            this.linkDelete.AutoSize = true;
            this.linkDelete.Location = new System.Drawing.Point(1, 6);
            this.linkDelete.Name = "linkDelete";
            this.linkDelete.Size = new System.Drawing.Size(47, 13);
            this.linkDelete.TabIndex = 0;
            this.linkDelete.TabStop = true;
            this.linkDelete.Text = "[Delete]";
            this.linkDelete.LinkClicked += (sender, e) =>
            {
                this.Parent.Controls.Remove(this);
            };
            // 
            // panelRecipientType
            // 
            this.panelRecipientType.Controls.Add(this.comboRecipientType);
            this.panelRecipientType.Dock = DockStyle.Left;
            this.panelRecipientType.Location = new System.Drawing.Point(0, 0);
            this.panelRecipientType.Name = "panelRecipientType";
            this.panelRecipientType.Size = new System.Drawing.Size(60, 26);
            this.panelRecipientType.TabIndex = 0;
            // 
            // panelAddress
            // 
            this.panelAddress.Controls.Add(this.textAddress);
            this.panelAddress.Dock = DockStyle.Fill;
            this.panelAddress.Location = new System.Drawing.Point(60, 0);
            this.panelAddress.Name = "panelAddress";
            this.panelAddress.Size = new System.Drawing.Size(146, 26);
            this.panelAddress.TabIndex = 1;
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.linkDelete);
            this.panelControls.Dock = DockStyle.Right;
            this.panelControls.Location = new System.Drawing.Point(206, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(51, 26);
            this.panelControls.TabIndex = 2;
            // 
            // EmailAddressEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelAddress);
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.panelRecipientType);
            this.MaximumSize = new System.Drawing.Size(10000, 26);
            this.MinimumSize = new System.Drawing.Size(0, 26);
            this.Name = "EmailAddressEditor";
            this.Size = new System.Drawing.Size(257, 26);
            this.panelRecipientType.ResumeLayout(false);
            this.panelAddress.ResumeLayout(false);
            this.panelAddress.PerformLayout();
            this.panelControls.ResumeLayout(false);
            this.panelControls.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


        #region Properties

        public RecipientData RecipientData
        {
            get { return this.recipientData; }
        }

        #endregion


        #region GetSelectedType / SetTypeToCombobox

        /// <summary>
        /// Gets the selected RecipientType from the combobox.
        /// </summary>
        /// <returns>RecipientType.</returns>
        private RecipientType GetSelectedType()
        {
            // Any index outside 0 to 2, such as -1 when nothing is selected, returns the enum's
            // zero value.
            RecipientType type = 0;
            switch (this.comboRecipientType.SelectedIndex)
            {
                case 0:
                    type = RecipientType.To;
                    break;
                case 1:
                    type = RecipientType.Cc;
                    break;
                case 2:
                    type = RecipientType.Bcc;
                    break;
            }

            return type;
        }


        /// <summary>
        /// Selects the item in the combobox by the specified RecipientType.
        /// </summary>
        /// <param name="recipientType">RecipientType.</param>
        private void SetTypeToCombobox(RecipientType recipientType)
        {
            // A type other than To, Cc or Bcc leaves the current selection unchanged. The combo
            // box and recipientData can then disagree until the user picks a value.
            switch (recipientType)
            {
                case RecipientType.To:
                    this.comboRecipientType.SelectedIndex = 0;
                    break;
                case RecipientType.Cc:
                    this.comboRecipientType.SelectedIndex = 1;
                    break;
                case RecipientType.Bcc:
                    this.comboRecipientType.SelectedIndex = 2;
                    break;
            }
        }

        #endregion


        #region IsValid

        /// <summary>
        /// Gets whether the address is valid.
        /// </summary>
        public bool IsValid
        {
            // Only emptiness is checked here; the address format is not. For example, the text "x"
            // counts as valid.
            get { return !string.IsNullOrEmpty(this.textAddress.Text); }
        }

        #endregion


        #region textAddress_TextChanged


        /// <summary>
        /// Event handler for the textAddress's TextChanged event.
        /// </summary>
        /// <param name="sender">Event source object.</param>
        /// <param name="e">Event arguments.</param>
        void textAddress_TextChanged(object sender, EventArgs e)
        {
            this.recipientData.Address = this.textAddress.Text;
        }

        #endregion


        #region ShowRecipientType

        public bool ShowRecipientType
        {
            get { return this.showRecipientType; }
            set
            {
                // Hiding the left-docked panel lets the fill-docked address panel widen into the
                // freed space.
                this.panelRecipientType.Visible = value;
                this.showRecipientType = value;
            }
        }

        #endregion
    }
}
