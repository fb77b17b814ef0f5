/*
 * Shows a skinned modal message box that returns a DialogResultType instead of the standard
 * DialogResult. Setting MessageBoxButtons selects one of six prebuilt button panels inside
 * panelsHost and assigns the CancelButton. MessageBoxIcon, ImagePictureBox and
 * IsButtonDialogResultAll show or hide the icon, picture and checkbox panels. MessageText then
 * measures the label and sizes the form around it, so it should be set after those options. Every
 * click handler maps its button to a result, switching to the All variant when the checkbox is
 * ticked, stores it in _DialogResult and closes the form; ShowDialog returns that field.
 */
using System;
using Dranefen.Properties;
using Dranefen.General;
using Dranefen.GUI;
using Dranefen.Thumbnails;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    /// <summary>
    /// Keeps the form out of the designer toolbox.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal sealed class FormMessageOkCancel : SkinnedForm
    {
        #region Designer Part

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonOK = new Dranefen.GUI.Button();
            this.cbxDialogResultAll = new Dranefen.GUI.CheckBox();
            this.panelsHost = new Dranefen.GUI.PanelsHost();
            this.buttonPanel0Buttons = new Dranefen.GUI.HostedPanel();
            this.buttonPanel1ButtonOk = new Dranefen.GUI.HostedPanel();
            this.button1ButtonOkCancel1MessageOk = new Dranefen.GUI.Button();
            this.button1ButtonOkCancel2Cancel = new Dranefen.GUI.Button();
            this.button1ButtonOkCancel1Cancel = new Dranefen.GUI.Button();
            this.buttonPanel2ButtonOkCancel = new Dranefen.GUI.HostedPanel();
            this.button2ButtonOkCancel1Ok = new Dranefen.GUI.Button();
            this.button2ButtonOkCancel2Cancel = new Dranefen.GUI.Button();
            this.buttonPanel3ButtonRetryCancel = new Dranefen.GUI.HostedPanel();
            this.button3ButtonRetryCancel1Retry = new Dranefen.GUI.Button();
            this.button3ButtonRetryCancel2Cancel = new Dranefen.GUI.Button();
            this.buttonPanel4ButtonYesNo = new Dranefen.GUI.HostedPanel();
            this.button4ButtonYesNo1Yes = new Dranefen.GUI.Button();
            this.button4ButtonYesNo2No = new Dranefen.GUI.Button();
            this.buttonPanel5ButtonYesNoCancel = new Dranefen.GUI.HostedPanel();
            this.button5ButtonYesNoCancel1Yes = new Dranefen.GUI.Button();
            this.button5ButtonYesNoCancel3No = new Dranefen.GUI.Button();
            this.button5ButtonYesNoCancel2Cancel = new Dranefen.GUI.Button();
            this.pictureBox = new Dranefen.GUI.PictureBox();
            this.panelForPicture = new System.Windows.Forms.Panel();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.panelForIcon = new System.Windows.Forms.Panel();
            this.panelForCheckBox = new System.Windows.Forms.Panel();
            this.panelMessageAndIcon = new System.Windows.Forms.Panel();

            this.ContainerPanel.SuspendLayout();
            this.panelsHost.SuspendLayout();
            this.buttonPanel0Buttons.SuspendLayout();
            this.buttonPanel1ButtonOk.SuspendLayout();
            this.buttonPanel2ButtonOkCancel.SuspendLayout();
            this.buttonPanel3ButtonRetryCancel.SuspendLayout();
            this.buttonPanel4ButtonYesNo.SuspendLayout();
            this.buttonPanel5ButtonYesNoCancel.SuspendLayout();
            this.panelForPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.panelForIcon.SuspendLayout();
            this.panelForCheckBox.SuspendLayout();
            this.panelMessageAndIcon.SuspendLayout();

            this.SuspendLayout();

            // ContainerPanel

            this.ContainerPanel.Controls.Add(this.panelMessageAndIcon);
            this.ContainerPanel.Controls.Add(this.panelForIcon);
            this.ContainerPanel.Controls.Add(this.panelForCheckBox);
            this.ContainerPanel.Controls.Add(this.panelForPicture);
            this.ContainerPanel.Controls.Add(this.panelsHost);

            this.ContainerPanel.Size = new System.Drawing.Size(260, 115);

            // labelMessage

            this.labelMessage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelMessage.AutoEllipsis = true;
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(0, 26);
            this.labelMessage.Name = r.fs(988739319);
            this.labelMessage.Size = new System.Drawing.Size(49, 13);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = r.fs(988739270);
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // buttonOK

            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.buttonOK.Image = null;
            this.buttonOK.Location = new System.Drawing.Point(175, 5);
            this.buttonOK.Name = r.fs(988739288);
            this.buttonOK.Size = new System.Drawing.Size(80, 22);
            this.buttonOK.SkinPath = r.fs(988735272);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = r.fs(988739244);
            this.buttonOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.buttonOK.Click += new System.EventHandler(this.button1ButtonOkCancel1MessageOk_Click);

            // cbxDialogResultAll

            this.cbxDialogResultAll.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cbxDialogResultAll.BaseColor = Color.FromArgb(20, 20, 20);
            this.cbxDialogResultAll.Checked = false;
            this.cbxDialogResultAll.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.cbxDialogResultAll.Font = new Font(r.fs(988739235), 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cbxDialogResultAll.Location = new System.Drawing.Point(4, 2);
            this.cbxDialogResultAll.Name = r.fs(988739208);
            this.cbxDialogResultAll.Pushed = false;
            this.cbxDialogResultAll.Size = new System.Drawing.Size(71, 17);
            this.cbxDialogResultAll.SkinPath = r.fs(988737419);
            this.cbxDialogResultAll.TabIndex = 2;
            this.cbxDialogResultAll.Text = r.fs(988739227);
            this.cbxDialogResultAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbxDialogResultAll.ThreeState = false;

            // panelsHost

            this.panelsHost.Controls.Add(this.buttonPanel0Buttons);
            this.panelsHost.Controls.Add(this.buttonPanel1ButtonOk);
            this.panelsHost.Controls.Add(this.buttonPanel2ButtonOkCancel);
            this.panelsHost.Controls.Add(this.buttonPanel3ButtonRetryCancel);
            this.panelsHost.Controls.Add(this.buttonPanel4ButtonYesNo);
            this.panelsHost.Controls.Add(this.buttonPanel5ButtonYesNoCancel);
            
            this.panelsHost.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelsHost.Location = new System.Drawing.Point(0, 88);
            this.panelsHost.Name = r.fs(988739175);
            this.panelsHost.SelectedIndex = 0;
            this.panelsHost.SelectedPanel = this.buttonPanel0Buttons;
            this.panelsHost.Size = new System.Drawing.Size(260, 27);
            this.panelsHost.TabIndex = 3;

            // buttonPanel0Buttons

            this.buttonPanel0Buttons.Controls.Add(this.buttonOK);
            this.buttonPanel0Buttons.Image = null;
            this.buttonPanel0Buttons.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel0Buttons.Name = r.fs(988739191);
            this.buttonPanel0Buttons.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel0Buttons.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel0Buttons.Text = r.fs(988735026);

            // buttonPanel1ButtonOk
            
            this.buttonPanel1ButtonOk.Controls.Add(this.button1ButtonOkCancel1MessageOk);
            this.buttonPanel1ButtonOk.Controls.Add(this.button1ButtonOkCancel2Cancel);
            this.buttonPanel1ButtonOk.Controls.Add(this.button1ButtonOkCancel1Cancel);
            this.buttonPanel1ButtonOk.Image = null;
            this.buttonPanel1ButtonOk.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel1ButtonOk.Name = r.fs(988739148);
            this.buttonPanel1ButtonOk.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel1ButtonOk.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel1ButtonOk.Text = r.fs(988734959);

            // button1ButtonOkCancel1MessageOk

            this.button1ButtonOkCancel1MessageOk.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button1ButtonOkCancel1MessageOk.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button1ButtonOkCancel1MessageOk.Image = null;
            this.button1ButtonOkCancel1MessageOk.Location = new System.Drawing.Point(13, 5);
            this.button1ButtonOkCancel1MessageOk.Name = r.fs(988739155);
            this.button1ButtonOkCancel1MessageOk.Size = new System.Drawing.Size(80, 22);
            this.button1ButtonOkCancel1MessageOk.SkinPath = r.fs(988735272);
            this.button1ButtonOkCancel1MessageOk.TabIndex = 0;
            this.button1ButtonOkCancel1MessageOk.Text = r.fs(988739108);
            this.button1ButtonOkCancel1MessageOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button1ButtonOkCancel1MessageOk.Click += new System.EventHandler(this.button1ButtonOkCancel1Cancel_Click);

            // button1ButtonOkCancel2Cancel

            this.button1ButtonOkCancel2Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button1ButtonOkCancel2Cancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button1ButtonOkCancel2Cancel.Image = null;
            this.button1ButtonOkCancel2Cancel.Location = new System.Drawing.Point(94, 5);
            this.button1ButtonOkCancel2Cancel.Name = r.fs(988739128);
            this.button1ButtonOkCancel2Cancel.Size = new System.Drawing.Size(80, 22);
            this.button1ButtonOkCancel2Cancel.SkinPath = r.fs(988735272);
            this.button1ButtonOkCancel2Cancel.TabIndex = 1;
            this.button1ButtonOkCancel2Cancel.Text = r.fs(988739081);
            this.button1ButtonOkCancel2Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button1ButtonOkCancel2Cancel.Click += new System.EventHandler(this.buttonRetry_Click);

            // button1ButtonOkCancel1Cancel

            this.button1ButtonOkCancel1Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button1ButtonOkCancel1Cancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button1ButtonOkCancel1Cancel.Image = null;
            this.button1ButtonOkCancel1Cancel.Location = new System.Drawing.Point(175, 5);
            this.button1ButtonOkCancel1Cancel.Name = r.fs(988739101);
            this.button1ButtonOkCancel1Cancel.Size = new System.Drawing.Size(80, 22);
            this.button1ButtonOkCancel1Cancel.SkinPath = r.fs(988735272);
            this.button1ButtonOkCancel1Cancel.TabIndex = 2;
            this.button1ButtonOkCancel1Cancel.Text = r.fs(988735281);
            this.button1ButtonOkCancel1Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button1ButtonOkCancel1Cancel.Click += new System.EventHandler(delegate(object sender, System.EventArgs e)
            {
                if (DialogResultAll)
                    _DialogResult = DialogResultType.IgnoreAll;
                else
                    _DialogResult = DialogResultType.Ignore;

                this.Close();
            });

            // buttonPanel2ButtonOkCancel
            
            this.buttonPanel2ButtonOkCancel.Controls.Add(this.button2ButtonOkCancel1Ok);
            this.buttonPanel2ButtonOkCancel.Controls.Add(this.button2ButtonOkCancel2Cancel);
            this.buttonPanel2ButtonOkCancel.Image = null;
            this.buttonPanel2ButtonOkCancel.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel2ButtonOkCancel.Name = r.fs(988739053);
            this.buttonPanel2ButtonOkCancel.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel2ButtonOkCancel.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel2ButtonOkCancel.Text = r.fs(988735026);

            // button2ButtonOkCancel1Ok

            this.button2ButtonOkCancel1Ok.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button2ButtonOkCancel1Ok.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button2ButtonOkCancel1Ok.Image = null;
            this.button2ButtonOkCancel1Ok.Location = new System.Drawing.Point(94, 5);
            this.button2ButtonOkCancel1Ok.Name = r.fs(988739068);
            this.button2ButtonOkCancel1Ok.Size = new System.Drawing.Size(80, 22);
            this.button2ButtonOkCancel1Ok.SkinPath = r.fs(988735272);
            this.button2ButtonOkCancel1Ok.TabIndex = 0;
            this.button2ButtonOkCancel1Ok.Text = r.fs(988739244);
            this.button2ButtonOkCancel1Ok.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button2ButtonOkCancel1Ok.Click += new System.EventHandler(this.button1ButtonOkCancel1MessageOk_Click);

            // button2ButtonOkCancel2Cancel

            this.button2ButtonOkCancel2Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button2ButtonOkCancel2Cancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button2ButtonOkCancel2Cancel.Image = null;
            this.button2ButtonOkCancel2Cancel.Location = new System.Drawing.Point(175, 5);
            this.button2ButtonOkCancel2Cancel.Name = r.fs(988735320);
            this.button2ButtonOkCancel2Cancel.Size = new System.Drawing.Size(80, 22);
            this.button2ButtonOkCancel2Cancel.SkinPath = r.fs(988735272);
            this.button2ButtonOkCancel2Cancel.TabIndex = 1;
            this.button2ButtonOkCancel2Cancel.Text = r.fs(988734582);
            this.button2ButtonOkCancel2Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button2ButtonOkCancel2Cancel.Click += new System.EventHandler(this.button1ButtonOkCancel2Cancel_Click);

            // buttonPanel3ButtonRetryCancel
            
            this.buttonPanel3ButtonRetryCancel.Controls.Add(this.button3ButtonRetryCancel1Retry);
            this.buttonPanel3ButtonRetryCancel.Controls.Add(this.button3ButtonRetryCancel2Cancel);
            this.buttonPanel3ButtonRetryCancel.Image = null;
            this.buttonPanel3ButtonRetryCancel.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel3ButtonRetryCancel.Name = r.fs(988739023);
            this.buttonPanel3ButtonRetryCancel.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel3ButtonRetryCancel.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel3ButtonRetryCancel.Text = r.fs(988734959);

            // button3ButtonRetryCancel1Retry

            this.button3ButtonRetryCancel1Retry.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button3ButtonRetryCancel1Retry.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button3ButtonRetryCancel1Retry.Image = null;
            this.button3ButtonRetryCancel1Retry.Location = new System.Drawing.Point(94, 5);
            this.button3ButtonRetryCancel1Retry.Name = r.fs(988739035);
            this.button3ButtonRetryCancel1Retry.Size = new System.Drawing.Size(80, 22);
            this.button3ButtonRetryCancel1Retry.SkinPath = r.fs(988735272);
            this.button3ButtonRetryCancel1Retry.TabIndex = 0;
            this.button3ButtonRetryCancel1Retry.Text = r.fs(988739081);
            this.button3ButtonRetryCancel1Retry.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button3ButtonRetryCancel1Retry.Click += new System.EventHandler(this.buttonRetry_Click);

            // button3ButtonRetryCancel2Cancel

            this.button3ButtonRetryCancel2Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button3ButtonRetryCancel2Cancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button3ButtonRetryCancel2Cancel.Image = null;
            this.button3ButtonRetryCancel2Cancel.Location = new System.Drawing.Point(175, 5);
            this.button3ButtonRetryCancel2Cancel.Name = r.fs(988738987);
            this.button3ButtonRetryCancel2Cancel.Size = new System.Drawing.Size(80, 22);
            this.button3ButtonRetryCancel2Cancel.SkinPath = r.fs(988735272);
            this.button3ButtonRetryCancel2Cancel.TabIndex = 1;
            this.button3ButtonRetryCancel2Cancel.Text = r.fs(988734582);
            this.button3ButtonRetryCancel2Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button3ButtonRetryCancel2Cancel.Click += new System.EventHandler(this.button1ButtonOkCancel2Cancel_Click);

            // buttonPanel4ButtonYesNo
            
            this.buttonPanel4ButtonYesNo.Controls.Add(this.button4ButtonYesNo1Yes);
            this.buttonPanel4ButtonYesNo.Controls.Add(this.button4ButtonYesNo2No);
            this.buttonPanel4ButtonYesNo.Image = null;
            this.buttonPanel4ButtonYesNo.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel4ButtonYesNo.Name = r.fs(988739002);
            this.buttonPanel4ButtonYesNo.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel4ButtonYesNo.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel4ButtonYesNo.Text = r.fs(988734284);

            // button4ButtonYesNo1Yes

            this.button4ButtonYesNo1Yes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button4ButtonYesNo1Yes.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button4ButtonYesNo1Yes.Image = null;
            this.button4ButtonYesNo1Yes.Location = new System.Drawing.Point(94, 5);
            this.button4ButtonYesNo1Yes.Name = r.fs(988738956);
            this.button4ButtonYesNo1Yes.Size = new System.Drawing.Size(80, 22);
            this.button4ButtonYesNo1Yes.SkinPath = r.fs(988735272);
            this.button4ButtonYesNo1Yes.TabIndex = 0;
            this.button4ButtonYesNo1Yes.Text = r.fs(988738975);
            this.button4ButtonYesNo1Yes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button4ButtonYesNo1Yes.Click += new System.EventHandler(this.buttonYes_Click);

            // button4ButtonYesNo2No

            this.button4ButtonYesNo2No.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button4ButtonYesNo2No.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button4ButtonYesNo2No.Image = null;
            this.button4ButtonYesNo2No.Location = new System.Drawing.Point(175, 5);
            this.button4ButtonYesNo2No.Name = r.fs(988738965);
            this.button4ButtonYesNo2No.Size = new System.Drawing.Size(80, 22);
            this.button4ButtonYesNo2No.SkinPath = r.fs(988735272);
            this.button4ButtonYesNo2No.TabIndex = 1;
            this.button4ButtonYesNo2No.Text = r.fs(988738921);
            this.button4ButtonYesNo2No.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button4ButtonYesNo2No.Click += new System.EventHandler(this.buttonNo_Click);

            // buttonPanel5ButtonYesNoCancel
            
            this.buttonPanel5ButtonYesNoCancel.Controls.Add(this.button5ButtonYesNoCancel1Yes);
            this.buttonPanel5ButtonYesNoCancel.Controls.Add(this.button5ButtonYesNoCancel3No);
            this.buttonPanel5ButtonYesNoCancel.Controls.Add(this.button5ButtonYesNoCancel2Cancel);
            this.buttonPanel5ButtonYesNoCancel.Image = null;
            this.buttonPanel5ButtonYesNoCancel.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel5ButtonYesNoCancel.Name = r.fs(988738912);
            this.buttonPanel5ButtonYesNoCancel.Size = new System.Drawing.Size(260, 27);
            this.buttonPanel5ButtonYesNoCancel.TabFontColor = System.Drawing.Color.Empty;
            this.buttonPanel5ButtonYesNoCancel.Text = r.fs(988738892);
            
            // button5ButtonYesNoCancel1Yes

            this.button5ButtonYesNoCancel1Yes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button5ButtonYesNoCancel1Yes.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button5ButtonYesNoCancel1Yes.Image = null;
            this.button5ButtonYesNoCancel1Yes.Location = new System.Drawing.Point(13, 5);
            this.button5ButtonYesNoCancel1Yes.Name = r.fs(988738905);
            this.button5ButtonYesNoCancel1Yes.Size = new System.Drawing.Size(80, 22);
            this.button5ButtonYesNoCancel1Yes.SkinPath = r.fs(988735272);
            this.button5ButtonYesNoCancel1Yes.TabIndex = 0;
            this.button5ButtonYesNoCancel1Yes.Text = r.fs(988738975);
            this.button5ButtonYesNoCancel1Yes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button5ButtonYesNoCancel1Yes.Click += new System.EventHandler(this.buttonYes_Click);

            // button5ButtonYesNoCancel3No

            this.button5ButtonYesNoCancel3No.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button5ButtonYesNoCancel3No.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button5ButtonYesNoCancel3No.Image = null;
            this.button5ButtonYesNoCancel3No.Location = new System.Drawing.Point(94, 5);
            this.button5ButtonYesNoCancel3No.Name = r.fs(988738859);
            this.button5ButtonYesNoCancel3No.Size = new System.Drawing.Size(80, 22);
            this.button5ButtonYesNoCancel3No.SkinPath = r.fs(988735272);
            this.button5ButtonYesNoCancel3No.TabIndex = 1;
            this.button5ButtonYesNoCancel3No.Text = r.fs(988738921);
            this.button5ButtonYesNoCancel3No.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button5ButtonYesNoCancel3No.Click += new System.EventHandler(this.buttonNo_Click);

            // button5ButtonYesNoCancel2Cancel

            this.button5ButtonYesNoCancel2Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.button5ButtonYesNoCancel2Cancel.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.button5ButtonYesNoCancel2Cancel.Image = null;
            this.button5ButtonYesNoCancel2Cancel.Location = new System.Drawing.Point(175, 5);
            this.button5ButtonYesNoCancel2Cancel.Name = r.fs(988738878);
            this.button5ButtonYesNoCancel2Cancel.Size = new System.Drawing.Size(80, 22);
            this.button5ButtonYesNoCancel2Cancel.SkinPath = r.fs(988735272);
            this.button5ButtonYesNoCancel2Cancel.TabIndex = 2;
            this.button5ButtonYesNoCancel2Cancel.Text = r.fs(988734582);
            this.button5ButtonYesNoCancel2Cancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button5ButtonYesNoCancel2Cancel.Click += new System.EventHandler(this.button1ButtonOkCancel2Cancel_Click);

            // pictureBox

            this.pictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
            this.pictureBox.Image = null;
            this.pictureBox.Location = new System.Drawing.Point(2, 4);
            this.pictureBox.Name = r.fs(988738829);
            this.pictureBox.PictureHorizontalAlignment = Dranefen.Thumbnails.HorizontalAlignmentTypes.Center;
            this.pictureBox.PictureVerticalAlignment = Dranefen.Thumbnails.VerticalAlignmentTypes.Center;
            this.pictureBox.PictureWrap = Dranefen.GUI.PictureBox.ImageFitTypes.FitWithoutStretch;
            this.pictureBox.Pushed = false;
            this.pictureBox.SeparatorHeight = 10;
            this.pictureBox.Size = new System.Drawing.Size(80, 80);
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.pictureBox.TextBoxSize = new System.Drawing.Size(64, 13);

            // panelForPicture

            this.panelForPicture.Controls.Add(this.pictureBox);
            this.panelForPicture.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelForPicture.Location = new System.Drawing.Point(175, 0);
            this.panelForPicture.Name = r.fs(988738844);
            this.panelForPicture.Size = new System.Drawing.Size(85, 88);
            this.panelForPicture.TabIndex = 5;
            this.panelForPicture.Visible = false;

            // pictureBoxIcon

            this.pictureBoxIcon.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBoxIcon.Location = new System.Drawing.Point(4, 16);
            this.pictureBoxIcon.Name = r.fs(988738795);
            this.pictureBoxIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxIcon.TabIndex = 6;
            this.pictureBoxIcon.TabStop = false;

            //panelForIcon

            this.panelForIcon.Controls.Add(this.pictureBoxIcon);
            this.panelForIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelForIcon.Location = new System.Drawing.Point(0, 0);
            this.panelForIcon.Name = r.fs(988738807);
            this.panelForIcon.Size = new System.Drawing.Size(40, 65);
            this.panelForIcon.TabIndex = 7;
            this.panelForIcon.Visible = false;

            //panelForCheckBox

            this.panelForCheckBox.Controls.Add(this.cbxDialogResultAll);
            this.panelForCheckBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelForCheckBox.Location = new System.Drawing.Point(0, 65);
            this.panelForCheckBox.Name = r.fs(988738755);
            this.panelForCheckBox.Size = new System.Drawing.Size(175, 23);
            this.panelForCheckBox.TabIndex = 8;

            // panelMessageAndIcon

            this.panelMessageAndIcon.Controls.Add(this.labelMessage);
            this.panelMessageAndIcon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMessageAndIcon.Location = new System.Drawing.Point(40, 0);
            this.panelMessageAndIcon.Name = r.fs(988738774);
            this.panelMessageAndIcon.Size = new System.Drawing.Size(135, 65);
            this.panelMessageAndIcon.TabIndex = 5;

            // FormMessageOkCancel
             
            CanClose = false;
            CanSize = false;
            this.ClientSize = new System.Drawing.Size(270, 147);
            this.MaximumSize = new System.Drawing.Size(1290, 1001);
            this.MinimumSize = new System.Drawing.Size(270, 147);
            this.Name = r.fs(988738748);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ContainerPanel.ResumeLayout(false);

            this.panelsHost.ResumeLayout(false);
            this.buttonPanel0Buttons.ResumeLayout(false);
            this.buttonPanel0Buttons.PerformLayout();

            this.buttonPanel1ButtonOk.ResumeLayout(false);
            this.buttonPanel1ButtonOk.PerformLayout();

            this.buttonPanel2ButtonOkCancel.ResumeLayout(false);
            this.buttonPanel2ButtonOkCancel.PerformLayout();

            this.buttonPanel3ButtonRetryCancel.ResumeLayout(false);
            this.buttonPanel3ButtonRetryCancel.PerformLayout();

            this.buttonPanel4ButtonYesNo.ResumeLayout(false);
            this.buttonPanel4ButtonYesNo.PerformLayout();

            this.buttonPanel5ButtonYesNoCancel.ResumeLayout(false);
            this.buttonPanel5ButtonYesNoCancel.PerformLayout();

            this.panelForPicture.ResumeLayout(false);
            this.panelForPicture.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();

            this.panelForIcon.ResumeLayout(false);

            this.panelForCheckBox.ResumeLayout(false);
            this.panelForCheckBox.PerformLayout();

            this.panelMessageAndIcon.ResumeLayout(false);
            this.panelMessageAndIcon.PerformLayout();

            this.ResumeLayout(false);
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// AutoSize label; its measured size after the text is assigned drives the form size in
        /// MessageText.
        /// </summary>
        private System.Windows.Forms.Label labelMessage;
        /// <summary>
        /// Its live Checked state, read through DialogResultAll, turns every result into its All
        /// variant.
        /// </summary>
        private CheckBox cbxDialogResultAll;

        /// <summary>
        /// Only SelectedPanel is shown; OnResize and SetDefaultButton work on that panel's controls
        /// in the order they were added.
        /// </summary>
        private Dranefen.GUI.PanelsHost panelsHost;
        /// <summary>
        /// Holds only buttonOK; SetPanel uses it for OK and for any value it does not match.
        /// </summary>
        private Dranefen.GUI.HostedPanel buttonPanel0Buttons;
        /// <summary>
        /// Used for AbortRetryIgnore.
        /// </summary>
        private Dranefen.GUI.HostedPanel buttonPanel1ButtonOk;
        private Dranefen.GUI.HostedPanel buttonPanel2ButtonOkCancel;
        private Dranefen.GUI.HostedPanel buttonPanel3ButtonRetryCancel;
        private Dranefen.GUI.HostedPanel buttonPanel4ButtonYesNo;
        private Dranefen.GUI.HostedPanel buttonPanel5ButtonYesNoCancel;

        /// <summary>
        /// Yields OK or OKAll.
        /// </summary>
        private Dranefen.GUI.Button buttonOK;

        /// <summary>
        /// Wired to button1ButtonOkCancel1Cancel_Click, so it yields Abort or AbortAll.
        /// </summary>
        private Dranefen.GUI.Button button1ButtonOkCancel1MessageOk;
        /// <summary>
        /// Wired to buttonRetry_Click.
        /// </summary>
        private Dranefen.GUI.Button button1ButtonOkCancel2Cancel;
        /// <summary>
        /// Yields Ignore or IgnoreAll through an inline delegate; it is also the CancelButton for
        /// AbortRetryIgnore, so Esc gives Ignore.
        /// </summary>
        private Dranefen.GUI.Button button1ButtonOkCancel1Cancel;

        private Dranefen.GUI.Button button2ButtonOkCancel1Ok;
        private Dranefen.GUI.Button button2ButtonOkCancel2Cancel;

        private Dranefen.GUI.Button button3ButtonRetryCancel1Retry;
        private Dranefen.GUI.Button button3ButtonRetryCancel2Cancel;

        private Dranefen.GUI.Button button4ButtonYesNo1Yes;
        private Dranefen.GUI.Button button4ButtonYesNo2No;

        private Dranefen.GUI.Button button5ButtonYesNoCancel1Yes;
        private Dranefen.GUI.Button button5ButtonYesNoCancel3No;
        private Dranefen.GUI.Button button5ButtonYesNoCancel2Cancel;

        private Dranefen.GUI.PictureBox pictureBox;
        private System.Windows.Forms.Panel panelForPicture;
        private System.Windows.Forms.Panel panelForIcon;
        private System.Windows.Forms.Panel panelForCheckBox;
        private System.Windows.Forms.Panel panelMessageAndIcon;
        private System.Windows.Forms.PictureBox pictureBoxIcon;

        /// <summary>
        /// Backing store for MessageText; Form.Text holds the title instead.
        /// </summary>
        private string _Text;
        private string _Title;

        /// <summary>
        /// Written only by the click handlers before Close; until one runs it keeps the enum's
        /// default value.
        /// </summary>
        private Dranefen.GUI.DialogResultType _DialogResult;
        private string _DialogResultAllMessage;
        /// <summary>
        /// MessageText reads this to reserve room for the checkbox panel.
        /// </summary>
        private Boolean _IsButtonDialogResultAll;
        private Boolean _DialogResultAll;

        /// <summary>
        /// When non-null, MessageText reserves the picture panel's width.
        /// </summary>
        private Bitmap _Image;

        #endregion

        #region Variables

        private MessageBoxButtons _MessageBoxButtons;
        public MessageBoxButtons MessageBoxButtons
        {
            get { return _MessageBoxButtons; }
            // SetPanel swaps the visible button panel and recentres its buttons.
            set { _MessageBoxButtons = value; SetPanel(); }
        }

        /// <summary>
        /// Setting this focuses a button in the currently selected panel right away, so set it
        /// after MessageBoxButtons.
        /// </summary>
        private MessageBoxDefaultButton _MessageBoxDefaultButton = MessageBoxDefaultButton.Button3;
        public MessageBoxDefaultButton MessageBoxDefaultButton
        {
            get { return _MessageBoxDefaultButton; }
            set { _MessageBoxDefaultButton = value; SetDefaultButton(); }
        }

        private MessageBoxIcon _MessageBoxIcon;
        public MessageBoxIcon MessageBoxIcon
        {
            get { return _MessageBoxIcon; }
            set 
            { 
                _MessageBoxIcon = value;
                Bitmap _bBitmapIcon;
                Boolean _bboolIconIsVisible = true;
                if (_MessageBoxIcon == MessageBoxIcon.None)
                {
                    // With an empty array SetPictureBoxIcon leaves the old image in place; the
                    // panel is hidden instead.
                    SetPictureBoxIcon(new Object[0]);
                    _bboolIconIsVisible = false;
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Error)
                {
                    _bBitmapIcon = SystemIcons.Error.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Stop || _MessageBoxIcon == MessageBoxIcon.Hand)
                {
                    _bBitmapIcon = SystemIcons.Hand.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Question)
                {
                    _bBitmapIcon = SystemIcons.Question.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Error || _MessageBoxIcon == MessageBoxIcon.Warning)
                {
                    _bBitmapIcon = SystemIcons.Exclamation.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Information || _MessageBoxIcon == MessageBoxIcon.Asterisk)
                {
                    _bBitmapIcon = SystemIcons.Information.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                else if (_MessageBoxIcon == MessageBoxIcon.Asterisk)
                {
                    _bBitmapIcon = SystemIcons.Asterisk.ToBitmap();
                    SetPictureBoxIcon(new Object[] { _bBitmapIcon });
                }
                // MessageText also checks _MessageBoxIcon against None to add this panel's width.
                panelForIcon.Visible = _bboolIconIsVisible;
            }
        }

        public string DialogResultAllMessage
        {
            get { return _DialogResultAllMessage; }
            // Copied straight into the checkbox caption.
            set { _DialogResultAllMessage = value; cbxDialogResultAll.Text = value; }
        }

        public String Title
        {
            get { return _Title; }
            // Also written to Form.Text, so the title and the caption never differ.
            set { _Title = value; Text = value; }
        }

        public String MessageText
        {
            get { return _Text; }
            set 
            {
                _Text = value;
                // The form size minus the content panel size is the frame around the content; the
                // widths and heights of the visible extra panels are added to it below.
                int _iWidthForm = this.Width - ContainerPanel.Width;
                int _iHeightForm = this.Height - ContainerPanel.Height;

                Size _sizeForAdditionHeightForm = new Size(_iWidthForm, _iHeightForm);

                _sizeForAdditionHeightForm.Height += panelsHost.Height;
                if (_IsButtonDialogResultAll)
                    _sizeForAdditionHeightForm.Height += panelForCheckBox.Height;
                if (_Image != null) _sizeForAdditionHeightForm.Width += panelForPicture.Width;
                if (_MessageBoxIcon != MessageBoxIcon.None) _sizeForAdditionHeightForm.Width += panelForIcon.Width;
                //Поидее все условия сформированы исходя из тех условий,
                //что условия показа элемента формы уже установлены...
                labelMessage.MaximumSize = this.MaximumSize - _sizeForAdditionHeightForm;
                labelMessage.Text = value;

                Size _sizeLabelMessage = labelMessage.Size;//измеренный размер надписи

                // Adding the frame back turns the label size into a form size; in the example
                // above, a 200x13 label gives 250x95.
                _sizeLabelMessage += _sizeForAdditionHeightForm;//плюсуем размеры формы, что бы на форме получился измеренный размер
                // + минимальную/максимальною
                int _iHeight = _sizeLabelMessage.Height;
                Size _sizeW_32xH_32 = this.MinimumSize;

                // Each dimension is raised to MinimumSize, so the 250x95 from the example becomes
                // 270x147.
                _iHeight = (_iHeight > _sizeW_32xH_32.Height) ? _sizeLabelMessage.Height : this.MinimumSize.Height;
                _sizeLabelMessage.Height = _iHeight;

                _sizeLabelMessage.Width = (_sizeLabelMessage.Width > this.MinimumSize.Width) ? 
                      _sizeLabelMessage.Width : this.MinimumSize.Width;

                Size = _sizeLabelMessage;

                // With an icon, a shorter label is centred against the icon panel; for a panel
                // height of 65 and a label height of 13, Y = (65-13)/2 = 26.
                if (_MessageBoxIcon != MessageBoxIcon.None)
                {
                    _sizeLabelMessage = labelMessage.Size;
                    if (_sizeLabelMessage.Height < panelForIcon.Height)
                        labelMessage.Location = new Point(labelMessage.Location.X, (panelForIcon.Height - labelMessage.Height) / 2);
                    else
                        labelMessage.Location = new Point(labelMessage.Location.X, 0);
                }
                else
                    labelMessage.Location = new Point(labelMessage.Location.X, 0);
            }
        }

        public Boolean IsButtonDialogResultAll
        {
            get { return _IsButtonDialogResultAll; }
            set 
            {
                _IsButtonDialogResultAll = value;
                // Unchecking when the option is hidden stops a tick the user can no longer see
                // from producing an All result.
                if (value == false) cbxDialogResultAll.Checked = false;
                panelForCheckBox.Visible = value; 
            }
        }

        public Boolean DialogResultAll
        {
            // Reads the checkbox rather than _DialogResultAll, so the user's tick at click time
            // decides.
            get { return cbxDialogResultAll.Checked; } 
            set { _DialogResultAll = value; cbxDialogResultAll.Checked = value; }
        }

        public Bitmap ImagePictureBox
        {
            get { return _Image; }
            set
            {
                try
                {
                    _Image = value;
                    // SetPictureBox shows or hides the picture panel and changes MinimumSize,
                    // which MessageText clamps against, so set the image before the text.
                    SetPictureBox();
                }
                catch { throw; }
            }
        }

        public DialogResultType DialogResult
        {
            // Meaningful only after ShowDialog has returned.
            get { return _DialogResult; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The designer code selects the OK-only panel until MessageBoxButtons is set.
        /// </summary>
        public FormMessageOkCancel() { InitializeComponent(); }

        #endregion

        #region Public Methods

        /// <summary>
        /// The new modifier hides Form.ShowDialog only when the call goes through this type; a call
        /// through a Form reference reaches the base method.
        /// </summary>
        public new DialogResultType ShowDialog() { return ShowDialog(null); }
        /// <summary>
        /// Delegates the modal display to InvokeManager.ShowDialogForm and returns _DialogResult
        /// once that call comes back.
        /// </summary>
        public new DialogResultType ShowDialog(IWin32Window owner) 
        { InvokeManager.ShowDialogForm(this, owner); return _DialogResult; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Esc triggers the assigned CancelButton, so YesNo maps Esc to No, and OK has no Esc
        /// button. OnResize then recentres the newly selected buttons.
        /// </summary>
        private void SetPanel()
        {
            Dranefen.GUI.HostedPanel _hostedPanel = null;
            switch (_MessageBoxButtons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    _hostedPanel = buttonPanel1ButtonOk;
                    CancelButton = button1ButtonOkCancel1Cancel;
                    break;
                case MessageBoxButtons.OKCancel:
                    _hostedPanel = buttonPanel2ButtonOkCancel;
                    CancelButton = button2ButtonOkCancel2Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    _hostedPanel = buttonPanel3ButtonRetryCancel;
                    CancelButton = button3ButtonRetryCancel2Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    _hostedPanel = buttonPanel4ButtonYesNo;
                    CancelButton = button4ButtonYesNo2No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    _hostedPanel = buttonPanel5ButtonYesNoCancel;
                    CancelButton = button5ButtonYesNoCancel2Cancel;
                    break;
                default:
                    _hostedPanel = buttonPanel0Buttons;
                    CancelButton = null;
                    break;
            }
            panelsHost.SelectedPanel = _hostedPanel;
            OnResize(EventArgs.Empty);
        }

        /// <summary>
        /// Uses only the first element; a non-HostedPanel becomes null through the as cast, and an
        /// empty array throws.
        /// </summary>
        private void SetSelectedPanel(Object[] _oControlsArray)
        {
            panelsHost.SelectedPanel = _oControlsArray[0] as HostedPanel;
        }

        /// <summary>
        /// Indexes follow the designer's Add order; when the requested index does not exist, the
        /// first button is focused. For example, Button2 on the single-button panel focuses index
        /// 0, and Button3 on YesNoCancel focuses Cancel.
        /// </summary>
        private void SetDefaultButton()
        {
            switch (_MessageBoxDefaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    panelsHost.SelectedPanel.Controls[0].Focus();
                    break;
                case MessageBoxDefaultButton.Button2:
                    if (panelsHost.SelectedPanel.Controls.Count > 1)
                        panelsHost.SelectedPanel.Controls[1].Focus();
                    else
                        panelsHost.SelectedPanel.Controls[0].Focus();
                    break;
                case MessageBoxDefaultButton.Button3:
                    if (panelsHost.SelectedPanel.Controls.Count > 2)
                        panelsHost.SelectedPanel.Controls[2].Focus();
                    else
                        panelsHost.SelectedPanel.Controls[0].Focus();
                    break;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Returns early when a resize arrives before InitializeComponent has assigned
            // panelsHost.
            if (panelsHost == null) { return; }

            System.Windows.Forms.Control.ControlCollection _controlCollection =
                          panelsHost.SelectedPanel.Controls;

            if (_controlCollection.Count == 0) { return; }
            
            int _iDistanceBetweenButtons = 2;
            // Assumes all buttons share the first button's width. The sum includes a trailing gap:
            // three 80-pixel buttons give (80+2)*3 = 246, so X = (260-246)/2 = 7 and the buttons
            // land at 7, 89 and 171, with Y = (27-22)/2 = 2.
            int _iSumWidthBetweenDistanceButtons = (_controlCollection[0].Width + 
                       _iDistanceBetweenButtons) * _controlCollection.Count;

            int _iAlignmentButtonControlX = (panelsHost.Width - 
                   _iSumWidthBetweenDistanceButtons) / 2;

            int _iAlignmentButtonControlY = (panelsHost.Height - 
                   _controlCollection[0].Height) / 2;

            foreach (Control _btn in panelsHost.SelectedPanel.Controls)
            {
                _btn.Location = new Point(_iAlignmentButtonControlX, 
                                      _iAlignmentButtonControlY);

                _iAlignmentButtonControlX += _btn.Width + _iDistanceBetweenButtons;
            }
        }
        
        /// <summary>
        /// Handles buttonOK and the OKCancel OK button.
        /// </summary>
        private void button1ButtonOkCancel1MessageOk_Click(object sender, EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.OKAll;
            else
                _DialogResult = DialogResultType.OK;
            this.Close();
        }

        /// <summary>
        /// Handles button1ButtonOkCancel1MessageOk.
        /// </summary>
        private void button1ButtonOkCancel1Cancel_Click(object sender, EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.AbortAll;
            else
                _DialogResult = DialogResultType.Abort;
            this.Close();
        }

        /// <summary>
        /// Handles both the second AbortRetryIgnore button and the RetryCancel Retry button.
        /// </summary>
        private void buttonRetry_Click(object sender, EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.RetryAll;
            else
                _DialogResult = DialogResultType.Retry;
            this.Close();
        }

        /// <summary>
        /// Handles the Cancel buttons of the OKCancel, RetryCancel and YesNoCancel panels.
        /// </summary>
        private void button1ButtonOkCancel2Cancel_Click(object sender, System.EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.CancelAll;
            else
                _DialogResult = DialogResultType.Cancel;
            this.Close();
        }

        /// <summary>
        /// Used by both Yes buttons; the No handler below is shared the same way.
        /// </summary>
        private void buttonYes_Click(object sender, System.EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.YesToAll;
            else
                _DialogResult = DialogResultType.Yes;
            this.Close();
        }

        private void buttonNo_Click(object sender, System.EventArgs e)
        {
            if (DialogResultAll)
                _DialogResult = DialogResultType.NoToAll;
            else
                _DialogResult = DialogResultType.No;
            this.Close();
        }

        /// <summary>
        /// Plays the system sound that matches the icon, or a plain beep for None and any other
        /// value, before the base Shown handling runs.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            if (_MessageBoxIcon == MessageBoxIcon.Hand || _MessageBoxIcon == MessageBoxIcon.Stop ||
                _MessageBoxIcon == MessageBoxIcon.Error)
            {
                System.Media.SystemSounds.Hand.Play();
            }
            else if (_MessageBoxIcon == MessageBoxIcon.Question)
            {
                System.Media.SystemSounds.Question.Play();
            }
            else if (_MessageBoxIcon == MessageBoxIcon.Warning || _MessageBoxIcon == MessageBoxIcon.Exclamation)
            {
                System.Media.SystemSounds.Exclamation.Play();
            }
            else if (_MessageBoxIcon == MessageBoxIcon.Information || _MessageBoxIcon == MessageBoxIcon.Asterisk)
            {
                System.Media.SystemSounds.Asterisk.Play();
            }
            else
            {
                System.Media.SystemSounds.Beep.Play();
            }
            base.OnShown(e);
        }
        
        private void SetPictureBoxIcon(Object[] _oBitmap)
        {
            // Only the first element is used, through an as cast, so a non-Bitmap clears the
            // image.
            if (_oBitmap.Length > 0) pictureBoxIcon.Image = _oBitmap[0] as Bitmap;
        }

        private void SetPictureBox()
        {
            // These minimum sizes replace the designer's 270x147; MessageText clamps the form to
            // whichever value is current.
            if (_Image == null)
            {
                panelForPicture.Visible = false;
                MinimumSize = new Size(270, 120);
                return;
            }
            pictureBox.Image = _Image;
            panelForPicture.Visible = true;
            MinimumSize = new Size(270, 140);
        }

        #endregion
    }
}
