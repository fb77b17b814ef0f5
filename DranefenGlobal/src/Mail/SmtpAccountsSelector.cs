/*
 * A WinForms user control that lists the SMTP accounts from MainApplication.Configuration, lets
 * the user pick one, and reports the choice through events and read-only properties. The
 * constructor builds the child controls and then fills the list, preselecting the configured
 * default account. The selection handler is the only place that sets selectedAccount and enables
 * the checkbox, and it raises AccountSelectionChanged. Activating an item runs that handler before
 * raising AccountDoubleClicked. The configure button reloads the list only when its dialog returns
 * OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Dranefen.General.Mail;

namespace Dranefen.Global.Mail
{
    public class SmtpAccountsSelector : UserControl
	{
		#region Private members
		private System.ComponentModel.IContainer components;
		private Label lblChoose;
		private ListView listAccounts;
		private ColumnHeader colAccountName;
		private ColumnHeader colAccountSmtpServer;
		private Dranefen.GUI.Button btnAddAccount;
		private Dranefen.GUI.CheckBox chkUseAsDefault;
		private SmtpAccount selectedAccount;
		#endregion

		#region Construction / Destruction
		/// <summary>
		/// Initializes a new instance of the <see cref="SmtpAccountsSelector"/> class.
		/// </summary>
		public SmtpAccountsSelector()
		{
			InitializeComponent();
			// This reads MainApplication.Configuration, so the configuration must be readable when
			// the control is created, including in the designer.
			LoadAccounts();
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

        #region Initialize component
        /// <summary>
        /// Initializes the component
        /// </summary>
        private void InitializeComponent()
        {            
            this.lblChoose = new System.Windows.Forms.Label();
            this.listAccounts = new System.Windows.Forms.ListView();
            this.colAccountName = new System.Windows.Forms.ColumnHeader();
            this.colAccountSmtpServer = new System.Windows.Forms.ColumnHeader();
            this.btnAddAccount = new Dranefen.GUI.Button();
            this.chkUseAsDefault = new Dranefen.GUI.CheckBox();
            this.SuspendLayout();
            //
            //lblChoose
            //
            this.lblChoose.AutoSize = true;
            this.lblChoose.Location = new System.Drawing.Point(0, 4);
            this.lblChoose.Name = "lblChoose";
            this.lblChoose.Size = new System.Drawing.Size(142, 13);
            this.lblChoose.TabIndex = 0;
            this.lblChoose.Text = "Select the outgoing account:";
            //
            //listAccounts
            //
            this.listAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listAccounts.Columns.AddRange(new ColumnHeader[] {            
            this.colAccountName,
            this.colAccountSmtpServer});
            this.listAccounts.FullRowSelect = true;
            this.listAccounts.HideSelection = false;
            this.listAccounts.Location = new System.Drawing.Point(3, 21);
            this.listAccounts.MultiSelect = false;
            this.listAccounts.Name = "listAccounts";
            this.listAccounts.Size = new System.Drawing.Size(293, 348);
            this.listAccounts.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listAccounts.TabIndex = 0;
            this.listAccounts.UseCompatibleStateImageBehavior = false;
            this.listAccounts.View = System.Windows.Forms.View.Details;
            //
            //listAccounts
            //
            this.listAccounts.ItemActivate += new System.EventHandler(listAccounts_ItemActivate);
            this.listAccounts.SelectedIndexChanged += new System.EventHandler(this.listAccounts_SelectedIndexChanged);
            this.listAccounts.SizeChanged += new System.EventHandler(this.listAccounts_SizeChanged);
            //
            //colAccountName
            //
            this.colAccountName.Text = "Account name";
            this.colAccountName.Width = 100;
            //
            //colAccountSmtpServer
            //
            this.colAccountSmtpServer.Text = "Smtp mail-server";
            this.colAccountSmtpServer.Width = 185;
            //
            //btnAddAcocunt
            //
            this.btnAddAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddAccount.Image = null;
            this.btnAddAccount.Location = new System.Drawing.Point(156, 372);
            this.btnAddAccount.Name = "btnAddAccount";
            this.btnAddAccount.Size = new System.Drawing.Size(140, 22);
            this.btnAddAccount.SkinPath = "System";
            this.btnAddAccount.TabIndex = 2;
            this.btnAddAccount.Text = "Configure email accounts";
            this.btnAddAccount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnAddAccount.Click += new System.EventHandler(
                delegate(object sender, EventArgs e)
                {
                    SmtpAccountsConfigWindow wnd = new SmtpAccountsConfigWindow();
                    DialogResult result = wnd.ShowDialog(this);
                    if (result == DialogResult.OK)
                    {
                        this.LoadAccounts();
                    }                    
                }
            );
            // 
            // chkUseAsDefault
            // 
            this.chkUseAsDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkUseAsDefault.Checked = false;
            this.chkUseAsDefault.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.chkUseAsDefault.Enabled = false;
            this.chkUseAsDefault.Location = new System.Drawing.Point(7, 374);
            this.chkUseAsDefault.Name = "chkUseAsDefault";
            this.chkUseAsDefault.Pushed = false;
            this.chkUseAsDefault.Size = new System.Drawing.Size(139, 17);
            this.chkUseAsDefault.SkinPath = "Welcome";
            this.chkUseAsDefault.TabIndex = 1;
            this.chkUseAsDefault.Text = "Use as default account";
            this.chkUseAsDefault.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkUseAsDefault.ThreeState = false;
            // 
            // SmtpAccountsSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUseAsDefault);
            this.Controls.Add(this.btnAddAccount);
            this.Controls.Add(this.listAccounts);
            this.Controls.Add(this.lblChoose);
            this.Name = "SmtpAccountsSelector";
            this.Size = new System.Drawing.Size(300, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }      
        #endregion
		
		#region Events
		/// <summary>
		/// The account selection has been changed
		/// </summary>
		public event EventHandler AccountSelectionChanged;
		
		private void OnAccountSelectionChanged(object sender, EventArgs e)
		{
			// An event with no subscribers is null, so it is raised only when something is
			// attached.
			if(AccountSelectionChanged != null)
			{
				AccountSelectionChanged(sender, e);
			}
		}
		
		/// <summary>
		/// An account has been double-clicked
		/// </summary>
		public event EventHandler AccountDoubleClicked;
		
		private void OnAccountDoubleClicked(object sender, EventArgs e)
		{
			if(AccountDoubleClicked != null)
			{
				AccountDoubleClicked(sender, e);
			}
		}
		#endregion
		
		#region Public methods and properties
		/// <summary>
		/// Gets the currently selected account
		/// </summary>
		public SmtpAccount SelectedAccount {
            get {
                return this.selectedAccount;
            }
        }
		
		/// <summary>
		/// Gets the value of "Use As Default" checkbox
		/// </summary>
		public bool UseAsDefault {
            get {
                // The checked state is not cleared when the selection goes away, so this can stay
                // true while no account is selected.
                return this.chkUseAsDefault.Checked;
            }
        }

		/// <summary>
		/// (Re)loads the accounts from the specified configuration
		/// </summary>
        public void LoadAccounts()
        {
            this.listAccounts.Items.Clear();
            SmtpSettings settings = MainApplication.Configuration.EmailSettings;
            SmtpAccountsCollection accounts = settings.Accounts;
            // The default account is read separately from the collection, so it is marked only if
            // it is one of the listed accounts.
            SmtpAccount  defaultAccount = MainApplication.Configuration.DefaultEmailAccount;            

            if (accounts != null)
            {
                SmtpAccountListItem item;
                foreach (SmtpAccount account in accounts)
                {
                    item = new SmtpAccountListItem(account);
                    this.listAccounts.Items.Add(item);
                    // The match uses ==, so the default has to be the same instance as a listed
                    // account unless SmtpAccount overloads the operator.
                    if (defaultAccount == account)
                    {
                        // Selecting the item here is how the default reaches SelectedAccount,
                        // because the field is set only in listAccounts_SelectedIndexChanged.
                        item.Selected = true;
                    }
                }
            }
        }
		#endregion
		
		#region Event handlers
        private void listAccounts_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool anythingSelected = (this.listAccounts.SelectedItems.Count > 0);

			if(anythingSelected)
			{
				// MultiSelect is false, so at most one item is selected. The cast assumes every
				// item is an SmtpAccountListItem, which LoadAccounts ensures.
				selectedAccount = (this.listAccounts.SelectedItems[0] as SmtpAccountListItem).SmtpAccount;
			} else {
				selectedAccount = null;
			}
			
			this.chkUseAsDefault.Enabled = anythingSelected;
			OnAccountSelectionChanged(this, EventArgs.Empty);
		}

        /// <summary>
        /// Resize the second column of the list view for the entire remaining width
        /// </summary>
        private void listAccounts_SizeChanged(object sender, EventArgs e)
        {
            // Column 1 is the last column, and a width of -2 makes the ListView stretch it over
            // the remaining width.
            this.listAccounts.Columns[1].Width = -2;
        }

        /// <summary>
        /// Raise the double-clicked event.
        /// </summary>
        private void listAccounts_ItemActivate(object sender, EventArgs e)
        {
			// The selection is refreshed first, so AccountDoubleClicked handlers read the
			// activated account. This also raises AccountSelectionChanged again.
			this.listAccounts_SelectedIndexChanged(sender, e);			
            this.OnAccountDoubleClicked(this, EventArgs.Empty);
        }
		#endregion
    }
}
