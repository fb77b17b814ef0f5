/*
 * Collects a JPEG quality factor from the embedded panel plus one of three reuse choices. Save
 * copies the factor into MainApplication.Configuration, stops further asking only for "Always
 * reuse", stores the session flag, then closes with OK; Cancel closes with Cancel and writes
 * nothing.
 */
namespace Dranefen.Global
{
	using System.Drawing;
	using System.Windows.Forms;
	using GUI;

	/// <summary>
	/// Asks for JPEG quality; Save writes the quality and the reuse choice to the application
	/// configuration.
	/// </summary>
	public class JPEGQualityParamsDialog : SkinnedForm
	{
		#region Variables

		private System.ComponentModel.IContainer components = null;

		private Dranefen.GUI.Button btnOK;
		private Dranefen.GUI.Button btnCancel;

		private JPEGQualityParamsPanel jpqpPanel;

		/// <summary>
		/// "Just for this image" keeps asking and does not remember for the session.
		/// </summary>
		private Dranefen.GUI.RadioButton rbRememberForSession;
		/// <summary>
		/// Checked by default, so an unchanged Save keeps AskForJpegQuality true and
		/// RememberJPEGQualityForThisSession false.
		/// </summary>
		private Dranefen.GUI.RadioButton rbJustForthisImage;
		private Dranefen.GUI.RadioButton rbAlwaysReuseSettings;
		
		#endregion

		#region Properties

		/// <summary>
		/// Reads the panel on each get rather than returning a value stored at Save.
		/// </summary>
		public long QualityFactor
		{
			get
			{
				return this.jpqpPanel.QualityFactor;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="JPEGQualityParamsDialog"/> class.
		/// </summary>
		public JPEGQualityParamsDialog()
		{
			InitializeComponent();
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.btnOK = new Dranefen.GUI.Button();
			this.btnCancel = new Dranefen.GUI.Button();
			this.jpqpPanel = new JPEGQualityParamsPanel();
			this.rbAlwaysReuseSettings = new Dranefen.GUI.RadioButton();
			this.rbRememberForSession = new Dranefen.GUI.RadioButton();
			this.rbJustForthisImage = new Dranefen.GUI.RadioButton();
			this.ContainerPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// ContainerPanel
			//
			this.ContainerPanel.Controls.Add(this.jpqpPanel);
			this.ContainerPanel.Controls.Add(this.rbJustForthisImage);
			this.ContainerPanel.Controls.Add(this.rbRememberForSession);
			this.ContainerPanel.Controls.Add(this.rbAlwaysReuseSettings);
			this.ContainerPanel.Controls.Add(this.btnCancel);
			this.ContainerPanel.Controls.Add(this.btnOK);
			this.ContainerPanel.Size = new System.Drawing.Size(365, 142);
			//
			// btnOK
			//
			this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnOK.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnOK.Image = null;
			this.btnOK.Location = new System.Drawing.Point(282, 117);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 22);
			this.btnOK.SkinPath = "Skins/MessageBox/Buttons";
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "Save";
			this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOK.Click += new System.EventHandler(delegate(object sender, System.EventArgs e)
			{
				GlobalConfiguration config = MainApplication.Configuration;

				config.DefaultJPEGQuality = this.jpqpPanel.QualityFactor;

				config.AskForJpegQuality = !this.rbAlwaysReuseSettings.Checked;

				config.RememberJPEGQualityForThisSession = this.rbRememberForSession.Checked;

				if (!config.AskForJpegQuality)
				{
					const string msg = "To change the current automatic settings, go to the \"Settings\" tab in \"Preferences\", select \"Edit Quality Settings\" and check the box \"Always reuse settings\".";

					MsgBox.Show(msg, "Settings saved", MessageBoxButtons.OK, MessageBoxIcon.Information, this);
				}

				this.DialogResult = DialogResult.OK;
				this.Close();
			});
			//
			// btnCancel
			//
			this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = null;
			this.btnCancel.Location = new System.Drawing.Point(199, 117);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 22);
			this.btnCancel.SkinPath = "Skins/MessageBox/Buttons";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Click += delegate(object sender, System.EventArgs e)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.Close();
			};
			//
			// jpqpPanel
			//
			this.jpqpPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.jpqpPanel.Location = new System.Drawing.Point(0, 0);
			this.jpqpPanel.Name = "jpqpPanel";
			this.jpqpPanel.SettingsEventDelay = 250;
			this.jpqpPanel.Size = new System.Drawing.Size(365, 55);
			this.jpqpPanel.TabIndex = 1;
			//
			// rbAlwaysReuseSettings
			//
			this.rbAlwaysReuseSettings.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.rbAlwaysReuseSettings.Checked = false;
			this.rbAlwaysReuseSettings.Location = new System.Drawing.Point(3, 96);
			this.rbAlwaysReuseSettings.Name = "rbAlwaysReuseSettings";
			this.rbAlwaysReuseSettings.Pushed = false;
			this.rbAlwaysReuseSettings.Size = new System.Drawing.Size(247, 16);
			this.rbAlwaysReuseSettings.SkinPath = "Skins/MessageBox/Checkbox";
			this.rbAlwaysReuseSettings.TabIndex = 4;
			this.rbAlwaysReuseSettings.Text = "Always reuse settings (you can change them later in preferences)";
			this.rbAlwaysReuseSettings.TextAlign = ContentAlignment.MiddleLeft;
			//
			// rbRememberForSession
			//
			this.rbRememberForSession.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.rbRememberForSession.Checked = false;
			this.rbRememberForSession.Location = new System.Drawing.Point(3, 79);
			this.rbRememberForSession.Name = "rbRememberForSession";
			this.rbRememberForSession.Pushed = false;
			this.rbRememberForSession.Size = new System.Drawing.Size(209, 16);
			this.rbRememberForSession.SkinPath = "Skins/MessageBox/Checkbox";
			this.rbRememberForSession.TabIndex = 3;
			this.rbRememberForSession.Text = "Remember for this session";
			this.rbRememberForSession.TextAlign = ContentAlignment.MiddleLeft;
			//
			// rbJustForthisImage
			//
			this.rbJustForthisImage.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.rbJustForthisImage.Checked = true;
			this.rbJustForthisImage.Location = new System.Drawing.Point(3, 61);
			this.rbJustForthisImage.Name = "rbJustForthisImage";
			this.rbJustForthisImage.Pushed = false;
			this.rbJustForthisImage.Size = new System.Drawing.Size(159, 16);
			this.rbJustForthisImage.SkinPath = "Skins/MessageBox/Checkbox";
			this.rbJustForthisImage.TabIndex = 2;
			this.rbJustForthisImage.Text = "Just for this image";
			this.rbJustForthisImage.TextAlign = ContentAlignment.MiddleLeft;
			//
			// JPEGQualityParamsDialog
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(375, 174);
			this.MaximumSize = new System.Drawing.Size(1290, 745);
			this.Name = "JPEGQualityParamsDialog";
			this.ShowInTaskbar = false;
			this.Text = "JPEG Quality Settings";
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
