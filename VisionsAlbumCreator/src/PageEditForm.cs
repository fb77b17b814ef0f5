/*
 * Lets the user edit a page's title and its horizontal and vertical flip flags in a modal dialog.
 * The constructor copies the page's current values into the controls. The OK handler writes all
 * three values straight back to the Page object. It also records whether either flip flag differed
 * from the page's old value, and HasChanges reports that. Cancel closes without touching the page.
 * While the title box is empty, the OK button is disabled through the TextChanged handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Dranefen.GUI;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.FlickrServices;

/// <summary>
/// Properties form for auto-designer pages.
/// </summary>
public sealed class PageEditForm
    : SkinnedForm
{
    System.ComponentModel.IContainer components;
    Dranefen.GUI.Button okButton;
    System.Windows.Forms.TextBox titleTextBox;
    System.Windows.Forms.Label titleLabel;
    Dranefen.GUI.Button cancelButton;
    Dranefen.GUI.CheckBox verticalFlipCheckBox;
    Dranefen.GUI.CheckBox horizontalFlipCheckBox;
    /// <summary>
    /// This is the caller's object; OK mutates it in place rather than returning a copy.
    /// </summary>
    Page page;
    /// <summary>
    /// Set only in okButton_Click. It is true when either flip checkbox differed from the page's
    /// value at that moment; editing only the title leaves it false.
    /// </summary>
    bool titleChanged;
    
    /// <summary>
    /// Initializes a new instance of the form.
    /// </summary>
    /// <param name="page">
    /// Reference to the page.
    /// </param>
    public PageEditForm(Page page)
    {
        // Initialize components
        InitializeComponents();
        
        // Makes sure HasChanges returns false if the dialog is cancelled or closed without OK.
        titleChanged = false;
        
        // Kept so okButton_Click can write the edits back. The TextChanged handler is already
        // wired, so loading a non-empty title below runs titleTextBox_TextChanged and sets the OK
        // button's state from it.
        this.page = page;
        
        // Load data
        this.titleTextBox.Text = page.Title;
        this.verticalFlipCheckBox.Checked = page.FlipVertically;
        this.horizontalFlipCheckBox.Checked = page.FlipHorizontally;
    }


    /// <summary>
    /// Release used resources.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing && ( components != null ) )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify the
    /// contents of this method with the code editor.
    /// </summary>
    void InitializeComponents()
    {
        this.titleLabel = new System.Windows.Forms.Label();
        this.titleTextBox = new System.Windows.Forms.TextBox();
        this.okButton = new Dranefen.GUI.Button();
        this.cancelButton = new Dranefen.GUI.Button();
        this.horizontalFlipCheckBox = new Dranefen.GUI.CheckBox();
        this.verticalFlipCheckBox = new Dranefen.GUI.CheckBox();
        this.ContainerPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // ContainerPanel
        // 
        this.ContainerPanel.Controls.Add(this.verticalFlipCheckBox);
        this.ContainerPanel.Controls.Add(this.horizontalFlipCheckBox);
        this.ContainerPanel.Controls.Add(this.cancelButton);
        this.ContainerPanel.Controls.Add(this.okButton);
        this.ContainerPanel.Controls.Add(this.titleTextBox);
        this.ContainerPanel.Controls.Add(this.titleLabel);
        this.ContainerPanel.Size = new System.Drawing.Size(353, 74);
        // 
        // titleLabel
        // 
        this.titleLabel.AutoSize = true;
        this.titleLabel.Location = new System.Drawing.Point(3, 7);
        this.titleLabel.Name = "title";
        this.titleLabel.Size = new System.Drawing.Size(31, 13);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = "Title:";
        // 
        // titleTextBox
        // 
        this.titleTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.titleTextBox.Location = new System.Drawing.Point(33, 4);
        this.titleTextBox.Name = "titleTextBox";
        this.titleTextBox.Size = new System.Drawing.Size(317, 20);
        this.titleTextBox.TabIndex = 0;
        // Wiring this handler keeps the OK button's enabled state in step with whether the title
        // box holds any text.
        this.titleTextBox.TextChanged += new System.EventHandler(this.titleTextBox_TextChanged);
        // 
        // okButton
        // 
        this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.okButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.okButton.Image = null;
        this.okButton.Location = new System.Drawing.Point( 270, 48 );
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(80, 22);
        this.okButton.SkinPath = "Skins\\Forms\\EICDetails\\EICDetailsSkin.skin";
        this.okButton.TabIndex = 3;
        this.okButton.Text = "OK";
        this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // cancelButton
        // 
        this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.cancelButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        // Clicking this button alone closes a modal dialog with Cancel; the Click handler below
        // sets the same result explicitly.
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Image = null;
        this.cancelButton.Location = new System.Drawing.Point( 187, 48 );
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(80, 22);
        this.cancelButton.SkinPath = "Skins\\Forms\\EICDetails\\EICDetailsSkin.skin";
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
        // 
        // horizontalFlipCheckBox
        // 
        this.horizontalFlipCheckBox.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.horizontalFlipCheckBox.Checked = false;
        this.horizontalFlipCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.horizontalFlipCheckBox.Location = new System.Drawing.Point( 33, 26 );
        this.horizontalFlipCheckBox.Name = "horizontalFlipCheckBox";
        this.horizontalFlipCheckBox.Pushed = false;
        this.horizontalFlipCheckBox.Size = new System.Drawing.Size(100, 17);
        this.horizontalFlipCheckBox.SkinPath = "Skins\\Forms\\MainWindow\\MainWindowSkin.skin";
        this.horizontalFlipCheckBox.TabIndex = 1;
        this.horizontalFlipCheckBox.Text = "Flip Horizontally";
        this.horizontalFlipCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.horizontalFlipCheckBox.ThreeState = false;
        // 
        // verticalFlipCheckBox
        // 
        this.verticalFlipCheckBox.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.verticalFlipCheckBox.Checked = false;
        this.verticalFlipCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.verticalFlipCheckBox.Location = new System.Drawing.Point( 33, 43 );
        this.verticalFlipCheckBox.Name = "verticalFlipCheckBox";
        this.verticalFlipCheckBox.Pushed = false;
        this.verticalFlipCheckBox.Size = new System.Drawing.Size(87, 17);
        this.verticalFlipCheckBox.SkinPath = "Skins\\Forms\\MainWindow\\MainWindowSkin.skin";
        this.verticalFlipCheckBox.TabIndex = 2;
        this.verticalFlipCheckBox.Text = "Flip Vertically";
        this.verticalFlipCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.verticalFlipCheckBox.ThreeState = false;
        // 
        // PageEditForm
        // 
        this.AcceptButton = this.okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.CanClose = false;
        this.CanSize = false;
        this.ClientSize = new System.Drawing.Size(363, 106);
        this.MaximumSize = new System.Drawing.Size(1290, 745);
        this.Name = "AutoDesignerProjectPropertyForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = " ";
        this.ContainerPanel.ResumeLayout(false);
        this.ContainerPanel.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion

    void okButton_Click(object sender, System.EventArgs e)
    {
        // The comparison must run before the page is overwritten below; otherwise both sides would
        // match and the result would always be false. Example: page.FlipHorizontally is false and
        // the horizontal box is checked, so the flag becomes true. With both boxes unchanged it is
        // false, whatever happened to the title.
        this.titleChanged = page.FlipHorizontally != horizontalFlipCheckBox.Checked ||
            page.FlipVertically != verticalFlipCheckBox.Checked;
        
        // The title is written without trimming; the OK button can only be clicked with non-empty
        // text, so whitespace-only titles are still accepted.
        page.Title = titleTextBox.Text;
        page.FlipHorizontally = horizontalFlipCheckBox.Checked;
        page.FlipVertically = verticalFlipCheckBox.Checked;
        
        // The caller learns of success from this result and should then read HasChanges.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    void cancelButton_Click(object sender, System.EventArgs e)
    {
        // Leaves the page and titleChanged as they were set in the constructor.
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    void titleTextBox_TextChanged(object sender, System.EventArgs e)
    {
        // Only an empty string disables OK; a title of a single space keeps it enabled.
        this.okButton.Enabled =
            !string.IsNullOrEmpty(this.titleTextBox.Text);
    }
    
    /// <summary>
    /// Returns whether the flip settings of the page changed.
    /// </summary>
    public bool HasChanges()
    {
        // Valid only after OK; it reflects flip changes and ignores title edits.
        return titleChanged;
    }
}
