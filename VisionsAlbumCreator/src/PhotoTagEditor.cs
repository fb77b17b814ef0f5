using Dranefen.FlickrServices;
using Dranefen.General;
using Dranefen.GUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A control displaying a photo tag and allowing its removal if the user can edit the tag 
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal sealed class PhotoTagEditor : System.Windows.Forms.UserControl {
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Despite its name, this flag controls whether a confirmation is asked before removal, not
	/// whether removal is allowed; it defaults to asking.
	/// </summary>
	private bool _canRemove = true;
	private bool _canEdit = false;
	private string _photoID;
	private string _tagID;
	private StateChangedHandler _tagRemoved;
	private System.Windows.Forms.Panel pnlRemoveButton;
	private System.Windows.Forms.Label labelText;
	private Dranefen.GUI.IconButton btnRemove;
	private Dranefen.GUI.Components.ToolTip toolTip;

	/// <summary>
	/// A delegate for the tag removed notification
	/// </summary>
	public delegate void StateChangedHandler(object sender, EventArgs e);

	/// <summary>
	/// Subscribes a handler that is called when the tag is removed
	/// </summary>
	/// <param name="handler">The handler to add</param>
	public void AddStateChanged(StateChangedHandler handler) {
		_tagRemoved = (StateChangedHandler)Delegate.Combine(_tagRemoved, handler);
	}

	/// <summary>
	/// Unsubscribes a handler from the tag removed notification
	/// </summary>
	/// <param name="handler">The handler to remove</param>
	public void RemoveStateChanged(StateChangedHandler handler) {
		_tagRemoved = (StateChangedHandler)Delegate.Remove(_tagRemoved, handler);
	}
        /// <summary>
        /// Called when the tag is removed 
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event arguments</param>
		private void OnTagRemove(object sender, EventArgs e) {
			if (_tagRemoved != null)
				_tagRemoved(sender, e);
		}
        /// <summary>
        /// Returns the text of the tag label 
        /// </summary>
        /// <returns>String containing the text of the tag label</returns>
        public string GetLabelText()
        {
			return labelText.Text;
		}
        /// <summary>
        /// Sets the text of the tag label 
        /// </summary>
        /// <param name="text">The text of the tag</param>
        public void SetLabelText(string text) {
			labelText.Text = text;
		}
        /// <summary>
        /// Returns true if the user can edit the tag (false otherwise)
        /// </summary>
        /// <returns><see langword="true"/> if the user can edit the tag.</returns>
		public bool GetCanEdit()
        {
			return _canEdit;
		}
        /// <summary>
        /// Returns true if the user is asked to confirm before the tag is removed
        /// </summary>
        /// <returns><see langword="true"/> if a confirmation is asked before removal</returns>
		public bool GetConfirmOnRemove() 
        {
			return _canRemove;
		}
        /// <summary>
        /// Sets whether the user is asked to confirm before the tag is removed
        /// </summary>
        /// <param name="canRemove">True to ask for a confirmation before removal</param>
		public void SetConfirmOnRemove(bool canRemove) {
			_canRemove = canRemove;
		}

        /// <summary>
        /// Removes the tag from the photo, asking the user for a confirmation first if required
        /// </summary>
		public void RemoveTag()
        {
			bool removed = false;
			try {
				// A No answer returns before the wait cursor is set, so the finally block only
				// resets the cursor and raises nothing.
				if (_canRemove) {
					DialogResultType res = Dranefen.GUI.MsgBox.Show(AppServices.GetString(AssociatorResources.MessageboxRemoveTag), AppServices.GetString(AssociatorResources.MessageboxTagFormTitle), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, this);
					if (res == DialogResultType.No)
						return;
				}
				this.Cursor = Cursors.WaitCursor;
				// With no tag id, nothing is sent to the service, but the tag still counts as
				// removed and the notification fires.
				if (!string.IsNullOrEmpty(_tagID))
					AppServices.Instance.GetFlickrConnector().Photos_RemoveTag(_photoID, _tagID);
				// This is set only after the service call returns, so a failed call never raises
				// the notification from the finally block.
				removed = true;
			} catch (Exception ex) {
				string text = null;
				bool disable = false;
				if (ex is Dranefen.FlickrServices.FlickrException) {
					Dranefen.FlickrServices.FlickrException fex = (Dranefen.FlickrServices.FlickrException)ex;
					// Code 1 means the photo is gone, so the tag is treated as removed: the
					// control is disabled and listeners are notified, just as after a success.
					switch (fex.Code) {
						case 1:
							text = AppServices.GetString(AssociatorResources.TagCreationErrorNotFoundPhoto);
							disable = true;
							break;
						default:
							text = AppServices.GetString(AssociatorResources.MessageboxTagErrorPrefix) + fex.Message;
							break;
					}
				} else {
					text = AppServices.GetString(AssociatorResources.MessageboxTagErrorPrefix) + ex.Message;
				}
				Dranefen.GUI.MsgBox.Show(text, AppServices.GetString(AssociatorResources.TagFormTitle), MessageBoxButtons.OK, MessageBoxIcon.Error, this);
				// For any other error the control stays enabled so the user can try again.
				if (disable) {
					this.Enabled = false;
					OnTagRemove(this, EventArgs.Empty);
				}
			} finally {
				// Runs on every path, including the early return after a No answer, so the wait
				// cursor is never left in place.
				this.Cursor = Cursors.Default;
				if (removed) {
					this.Enabled = false;
					OnTagRemove(this, EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoTagEditor"/> class. 
        /// </summary>
        /// <param name="photoID">A string containing the Id of the photo</param>
        /// <param name="ownerID">A string containing the user Id of the owner of the photo</param>
        /// <param name="tag">An object containing the photo tag associated to this control</param>
        public PhotoTagEditor(string photoID, string ownerID, Dranefen.FlickrServices.PhotoTag tag)
        {
			InitializeComponent();
			LoadFromPhoto(photoID, ownerID, tag);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotoTagEditor"/> class. 
        /// </summary>
        /// <param name="photoID">A string containing the Id of the photo</param>
        /// <param name="ownerID">A string containing the user Id of the owner of the photo</param>
        /// <param name="tagEditor">A string containing the user Id of the tag editor</param>
        /// <param name="tagID">A string containing the tag Id</param>
        /// <param name="tagText">A string containing the text of the tag</param>
		public PhotoTagEditor(string photoID, string ownerID, string tagEditor, string tagID, string tagText) {
			InitializeComponent();
			LoadFromValues(photoID, ownerID, tagEditor, tagID, tagText);
		}

        /// <summary>
        /// Initialize the photo tag control with the data received 
        /// </summary>
        /// <param name="photoID">A string containing the Id of the photo</param>
        /// <param name="ownerID">A string containing the user Id of the owner of the photo</param>
        /// <param name="tag">An object containing the photo tag associated to this control</param>
		public void LoadFromPhoto(string photoID, string ownerID, Dranefen.FlickrServices.PhotoTag tag)
        {
			SetLabelText(tag.Tag);
			_photoID = photoID;
			_tagID = tag.ID;
			// Whether the remove button is shown is decided once here from the owner and the tag
			// author; it is not rechecked when RemoveTag runs.
			_canEdit = AppServices.Instance.GetFlickrConnector().CanEditMeta(ownerID, tag.Author);
			UpdateButtonState();
		}

        /// <summary>
        /// Initialize the control with the received data 
        /// </summary>
        /// <param name="photoID">A string containing the Id of the photo</param>
        /// <param name="ownerID">A string containing the user Id of the owner of the photo</param>
        /// <param name="tagEditor">A string containing the user Id of the tag editor</param>
        /// <param name="tagID">A string containing the tag Id</param>
        /// <param name="tagText">A string containing the text of the tag</param>
		public void LoadFromValues(string photoID, string ownerID, string tagEditor, string tagID, string tagText) {
			SetLabelText(tagText);
			_photoID = photoID;
			_tagID = tagID;
			_canEdit = AppServices.Instance.GetFlickrConnector().CanEditMeta(ownerID, tagEditor);
			UpdateButtonState();
		}

        /// <summary>
        /// Updates the button visibility depending on the value of _canEdit
        /// </summary>
		private void UpdateButtonState()
        {
			// The button lives inside this panel, so hiding the panel hides the button and lets
			// the docked label fill the freed width.
			pnlRemoveButton.Visible = _canEdit;
		}

		private void _btnRemove_Click(object sender, EventArgs e) {
			RemoveTag();
		}

        /// <summary>
        /// Cleaning stuff 
        /// </summary>
        /// <param name="disposing">A boolean with the disposing value </param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        #region Windows Form Designer generated code
        /// <summary>
        /// Component Designer designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlRemoveButton = new System.Windows.Forms.Panel();
            this.btnRemove = new Dranefen.GUI.IconButton();
            this.labelText = new System.Windows.Forms.Label();
            this.toolTip = new Dranefen.GUI.Components.ToolTip();
            this.pnlRemoveButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRemoveButton
            // 
            this.pnlRemoveButton.AutoSize = true;
            this.pnlRemoveButton.Controls.Add(this.btnRemove);
            this.pnlRemoveButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRemoveButton.Location = new System.Drawing.Point(223, 0);
            this.pnlRemoveButton.Name = "pnlRemoveButton";
            this.pnlRemoveButton.Size = new System.Drawing.Size(27, 26);
            this.pnlRemoveButton.TabIndex = 8;
            this.toolTip.SetToolTip(this.pnlRemoveButton, null);
            // 
            // btnRemove
            // 
            this.btnRemove.BaseColor = System.Drawing.Color.Empty;
            this.btnRemove.Image = ImageResources.GetCancelIcon();
            this.btnRemove.ImageAlignment = System.Drawing.StringAlignment.Center;
            this.btnRemove.Location = new System.Drawing.Point(0, 0);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(24, 24);
            this.btnRemove.SkinPath = "/general/controls/smalliconbutton";
            this.btnRemove.TabIndex = 5;
            this.btnRemove.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip.SetToolTip(this.btnRemove, Dranefen.GUI.ResourceKeys.strRemoveIcon);
            this.btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
            // 
            // labelText
            // 
            this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelText.Location = new System.Drawing.Point(0, 0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(223, 26);
            this.labelText.TabIndex = 0;
            this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.labelText, null);
            // 
            // PhotoTagEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.pnlRemoveButton);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "PhotoTagControl";
            this.Size = new System.Drawing.Size(250, 26);
            this.toolTip.SetToolTip(this, null);
            this.pnlRemoveButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
}
