/*
 * Shows a message in a skinned dialog with a single button that closes it. The constructor builds
 * the controls and passes the text to the MessageView through SetError. The button is both the
 * accept and the cancel button, so Enter and Escape also close the dialog.
 */
using Dranefen.GUI;

/// <summary>
/// Dialog for all messages
/// </summary>
internal sealed class MessageDialog : SkinnedForm
{
	private System.ComponentModel.IContainer components;
	private MessageView uploadPanel1;
	private Button okButton;
	
	public MessageDialog(string message)
	{
	    this.InitializeComponent();

        this.uploadPanel1.SetError(message);
	}
	
	private void okButton_Click(object sender, System.EventArgs e)
	{
	    this.Close();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        this.okButton = new Button();
        this.uploadPanel1 = new MessageView();
        this.ContainerPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // ContainerPanel
        // 
        this.ContainerPanel.Controls.Add(this.okButton);
        this.ContainerPanel.Controls.Add(this.uploadPanel1);
        this.ContainerPanel.Size = new System.Drawing.Size(390, 279);
        // 
        // okButton
        // 
        this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
        this.okButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
        this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.okButton.Image = null;
        this.okButton.Location = new System.Drawing.Point(155, 255);
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(80, 22);
        this.okButton.SkinPath = "Resources.skinnedbutton_mace03";
        this.okButton.TabIndex = 0;
        this.okButton.Text = "Close";
        this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.okButton.Click += new System.EventHandler(this.okButton_Click);
        // 
        // uploadPanel1
        // 
        this.uploadPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.uploadPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.uploadPanel1.Location = new System.Drawing.Point(0, 0);
        this.uploadPanel1.MinimumSize = new System.Drawing.Size(200, 245);
        this.uploadPanel1.Name = "uploadPanel1";
        this.uploadPanel1.Size = new System.Drawing.Size(390, 279);
        this.uploadPanel1.TabIndex = 1;
        // 
        // ExceptionWindow
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.okButton;
        this.CanSize = false;
        this.ClientSize = new System.Drawing.Size(400, 311);
        this.Name = "ExceptionWindow";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Visions Album Creator 2 :: Exception";
        this.ContainerPanel.ResumeLayout(false);
        this.ContainerPanel.PerformLayout();
        this.ResumeLayout(false);
    }
	#endregion
}
