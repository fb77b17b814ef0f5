/*
 * Shows a modal dialog that hosts a file-association settings control with OK and Cancel buttons.
 * OK has the control save its choices and then closes with DialogResult.OK. Cancel, or Escape,
 * closes with DialogResult.Cancel without saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;

namespace Dranefen.Global
{
    /// <summary>
    /// Lets the user choose which file types to associate. Choices are saved only on OK.
    /// </summary>
    public class FileAssociationDialog : SkinnedForm
    {
        private IContainer components = null;
        private FileAssociationsSettings fileAssociationsSettings1;
        private Dranefen.GUI.GroupBox groupBox1;
        /// <summary>
        /// This field hides the form's CancelButton property, so InitializeComponent assigns
        /// base.CancelButton to make Escape click this button.
        /// </summary>
        private Dranefen.GUI.Button CancelButton;
        private Dranefen.GUI.Button OkButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileAssociationDialog"/> class.
        /// </summary>
        public FileAssociationDialog()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so it stays null and this branch does
            // nothing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new Dranefen.GUI.GroupBox();
            this.fileAssociationsSettings1 = new Dranefen.Global.FileAssociationsSettings();
            this.CancelButton = new Dranefen.GUI.Button();
            this.OkButton = new Dranefen.GUI.Button();
            this.ContainerPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Controls.Add(this.OkButton);
            this.ContainerPanel.Controls.Add(this.CancelButton);
            this.ContainerPanel.Controls.Add(this.groupBox1);
            this.ContainerPanel.Size = new System.Drawing.Size(471, 383);
            // 
            // groupBox1
            // 
            this.groupBox1.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.groupBox1.Controls.Add(this.fileAssociationsSettings1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(471, 351);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Checked file types will be associated";
            // 
            // fileAssociationsSettings1
            // 
            this.fileAssociationsSettings1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileAssociationsSettings1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.fileAssociationsSettings1.Location = new System.Drawing.Point(12, 16);
            this.fileAssociationsSettings1.Name = "fileAssociationsSettings1";
            this.fileAssociationsSettings1.Size = new System.Drawing.Size(445, 323);
            this.fileAssociationsSettings1.TabIndex = 0;
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Image = null;
            this.CancelButton.Location = new System.Drawing.Point(323, 357);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(70, 22);
            this.CancelButton.SkinPath = "CommonElements:Buttons:Normal";
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // OkButton
            // 
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
            this.OkButton.Image = null;
            this.OkButton.Location = new System.Drawing.Point(396, 357);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(70, 22);
            this.OkButton.SkinPath = "CommonElements:Buttons:Normal";
            this.OkButton.TabIndex = 2;
            this.OkButton.Text = "OK";
            this.OkButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.OkButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // FileAssociationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.CancelButton = this.CancelButton;
            this.CanSize = false;
            this.ClientSize = new System.Drawing.Size(481, 415);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileAssociationDialog";
            this.ShowIcon = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "File Associations";
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        private void OnCancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // If SaveSettings throws, the dialog stays open and DialogResult is not set.
            this.fileAssociationsSettings1.SaveSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion
    }
}
