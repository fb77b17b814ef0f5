/*
 * Hosts a scrolling list of EmailAddressEditor rows and collects their recipients. The
 * ControlAdded and ControlRemoved handlers keep the editors dictionary matched to the list, so
 * GetRecipients and RecipientsValid never touch the controls directly. The list always holds at
 * least one row. Removing the last row creates a fresh blank one, except during Remove All, where
 * creation is held off until the clear is finished and then a single blank row is added.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.General.Mail;
using Dranefen.GUI;
using ControlsList = Dranefen.GUI.Controls.ControlsList;
using Button = Dranefen.GUI.Button;
using GroupBox = Dranefen.GUI.GroupBox;

namespace Dranefen.Global.Mail
{
    public class EmailRecipentsEditor : UserControl
    {
        private IContainer components;
        private ControlsList controlsList;
        private GroupBox slRecipients;
        private Button btnRemoveAll;
        private Button btnAdd;
        private bool dontCreateEditors;
        private bool showRecipientType;
        /// <summary>
        /// Maps each row to the RecipientData it updates. Entries are added and removed only by the
        /// list's control events.
        /// </summary>
        private readonly Dictionary<EmailAddressEditor, RecipientData> editors = new Dictionary<EmailAddressEditor, RecipientData>(); 


        /// <summary>
        /// Initializes a new instance of the <see cref="EmailRecipentsEditor"/> class.
        /// </summary>
        public EmailRecipentsEditor()
        {
            InitializeComponent();
            // The list starts with one blank To row.
            this.CreateNewEditor();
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
            this.slRecipients = new GroupBox();
            this.btnAdd = new Button();
            this.btnRemoveAll = new Button();
            this.controlsList = new ControlsList();
            this.slRecipients.SuspendLayout();
            this.SuspendLayout();
            // 
            // slRecipients
            // 
            this.slRecipients.CaptionColor = System.Drawing.Color.Black;
            this.slRecipients.Controls.Add(this.btnAdd);
            this.slRecipients.Controls.Add(this.btnRemoveAll);
            this.slRecipients.Controls.Add(this.controlsList);
            this.slRecipients.Dock = DockStyle.Fill;
            this.slRecipients.Location = new System.Drawing.Point(0, 0);
            this.slRecipients.Name = "slRecipients";
            this.slRecipients.Size = new System.Drawing.Size(436, 290);
            this.slRecipients.TabIndex = 0;
            this.slRecipients.Text = "E-Mail Recipients";
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnAdd.Image = null;
            this.btnAdd.Location = new System.Drawing.Point(10, 258);
            this.btnAdd.Name = "buttonAdd";
            this.btnAdd.Size = new System.Drawing.Size(80, 22);
            this.btnAdd.SkinPath = "Buttons\\01";
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "[Add]";
            this.btnAdd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnAdd.Click += (sender, e) =>
            {
                this.controlsList.Controls.Add(new EmailAddressEditor(RecipientType.To, string.Empty,
                                                                      this.showRecipientType));
            };
            // 
            // btnRemoveAll
            // 
            this.btnRemoveAll.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnRemoveAll.Image = null;
            this.btnRemoveAll.Location = new System.Drawing.Point(92, 258);
            this.btnRemoveAll.Name = "buttonRemoveAll";
            this.btnRemoveAll.Size = new System.Drawing.Size(80, 22);
            this.btnRemoveAll.SkinPath = "Buttons\\01";
            this.btnRemoveAll.TabIndex = 2;
            this.btnRemoveAll.Text = "[Remove All]";
            this.btnRemoveAll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnRemoveAll.Click += (sender, e) =>
            {
                if (MsgBox.Show("Remove all entered E-Mail recipients?", "Remove", MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, this) == DialogResultType.Yes)
                {
                    this.dontCreateEditors = true;
                    this.controlsList.Controls.Clear();
                    this.dontCreateEditors = false;
                    this.CreateNewEditor();
                }
            };
            // 
            // controlsList
            // 
            this.controlsList.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.controlsList.AutoScroll = true;
            this.controlsList.Location = new System.Drawing.Point(13, 20);
            this.controlsList.MouseWheelOn = true;
            this.controlsList.Name = "controlsList";
            this.controlsList.Size = new System.Drawing.Size(407, 229);
            this.controlsList.TabIndex = 1;
            this.controlsList.VerticalSpacing = 0;
            this.controlsList.ControlAdded += this.controlsList_ControlAdded;
            this.controlsList.ControlRemoved += (sender, e) =>
            {
                this.editors.Remove(e.Control as EmailAddressEditor);
                if (this.controlsList.Controls.Count == 0)
                    this.CreateNewEditor();
            };
            // 
            // EmailRecipentsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.slRecipients);
            this.Name = "EmailRecipentsEditor";
            this.Size = new System.Drawing.Size(436, 290);
            this.slRecipients.ResumeLayout(false);
            this.slRecipients.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


        #region controlsList_ControlAdded

        /// <summary>
        /// Called whenever an control has been added to the list.
        /// </summary>
        /// <param name="sender">Event source object.</param>
        /// <param name="e">Event arguments.</param>
        private void controlsList_ControlAdded(object sender, ControlEventArgs e)
        {
            var editor = e.Control as EmailAddressEditor;
            // Every control added to the list is treated as an EmailAddressEditor. Dictionary.Add
            // throws if the same editor is added twice.
            this.editors.Add(editor, editor.RecipientData);
        }

        #endregion


        #region CreateNewEditor

        /// <summary>
        /// Creates a new EmailAddressEditor and adds it to the list,
        /// unless editor creation is currently suppressed.
        /// </summary>
        private void CreateNewEditor()
        {
            if (!this.dontCreateEditors)
            {
                // New rows take the current ShowRecipientType setting, so they match rows that
                // already exist.
                var editor = new EmailAddressEditor(RecipientType.To, string.Empty, this.showRecipientType);
                this.controlsList.Controls.Add(editor);
            }
        }

        #endregion


        #region GetRecipients

        /// <summary>
        /// Gets the user-entered recipients.
        /// </summary>
        /// <returns>Collection of recipients.</returns>
        public List<RecipientData> GetRecipients()
        {
            var datas = new List<RecipientData>();

            // These are the editors' own RecipientData objects, not copies. Later edits in a row
            // show up in objects that were already returned.
            foreach (var kvp in this.editors)
            {
                // Blank rows are skipped. For example, with the rows "a@x", "" and "b@x", only two
                // recipients are returned.
                if (string.IsNullOrEmpty(kvp.Value.Address))
                    continue;
                datas.Add(kvp.Value);
            }

            return datas;
        }

        #endregion


        #region RecipientsValid

        /// <summary>
        /// Gets whether all entered recipients are valid.
        /// </summary>
        public bool RecipientsValid
        {
            get
            {
                foreach (var kvp in this.editors)
                {
                    // Blank rows count as invalid here, even though GetRecipients simply skips
                    // them. The initial single blank row therefore makes this property false.
                    if (!kvp.Key.IsValid)
                        return false;
                }
                return true;
            }
        }

        #endregion


        #region ShowRecipientType

        public bool ShowRecipientType
        {
            get { return this.showRecipientType; }
            set
            {
                // The field is stored first so that rows created later pick up the new value. The
                // loop then applies it to the rows already shown.
                this.showRecipientType = value;
                foreach (EmailAddressEditor control in this.controlsList.Controls)
                    control.ShowRecipientType = value;
            }
        }
        #endregion
    }
}
