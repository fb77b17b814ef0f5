#if GUI
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Dranefen.General.Web;
using Dranefen.GUI;
using System.Drawing;

namespace Dranefen.General.Forms
{
	public sealed partial class ExceptionDialog : SkinnedForm
	{
		private bool _canIgnore = false;
		private Exception _exception = null;
		private Thread thr = null;
		private string _customInformation = null;
		private WebDataPoster _poster = null;
		private System.ComponentModel.IContainer components = null;
		private Dranefen.GUI.Button butIgnore;
		private Dranefen.GUI.Button butReport;
		private System.Windows.Forms.Label panel1label;
		private System.Windows.Forms.Label page1Information;
		private Dranefen.GUI.Button butDetails;
		private Dranefen.GUI.PanelsHost panelsError;
		private Dranefen.GUI.HostedPanel pageNormal;
		private Dranefen.GUI.HostedPanel pageStatus;
		private System.Windows.Forms.Label labelProgress;
		private Dranefen.GUI.Button butClose;
		private System.Windows.Forms.Panel panel3;
		private Dranefen.GUI.LoadingControl loadingControl1;

		public ExceptionDialog()
		{
			this.InitializeComponent();
		}

		public ExceptionDialog(bool canIgnore)
			: this()
		{
			this._canIgnore = canIgnore;
			this.butIgnore.Enabled = CanClose = canIgnore;
		}

		public string UniqueID { get; set; }

		public string UniqueProcessID { get; set; }

		public int ProdcutId { get; set; }

		public Exception Exception
		{
			get { return this._exception; }
			set { this._exception = value; }
		}

		private void butReport_Click(object sender, EventArgs e)
		{
			if (thr == null || !thr.IsAlive)
			{
				thr = new Thread(new ThreadStart(report));
				thr.Priority = ThreadPriority.Normal;
				thr.Start();
			}
		}

		private void butIgnore_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Abort;
			this.Close();
		}

		protected override void OnLoad(EventArgs e)
		{
			panelsError.SelectedPanel = pageNormal;
			base.OnLoad(e);
		}

		private void setPageStatus(object[] parm)
		{
			panelsError.SelectedPanel = parm[0] as HostedPanel;
		}

		private void report()
		{
			ExceptionReporter eReport = new ExceptionReporter(this._exception,this.ProdcutId,this.UniqueID,this.UniqueProcessID);
			bool reAttempt = false;
			InvokeManager.SetEnabled(butReport, false);
			InvokeManager.SetText(labelProgress, "Disconnecting...");
			InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(setPageStatus), new object[] { pageStatus });
			try
			{
				eReport.Send();
			}
			catch (Exception ex)
			{
				InvokeManager.SetText(labelProgress, "Failure");
				if (MsgBox.Show("An error occurred while attempting to send error report.\r\nError Information:\r\n" + ex.Message + "\r\n\r\nAttempt to re-send?", "Failed to Send", MessageBoxButtons.YesNo, MessageBoxIcon.Error, this) == DialogResultType.Yes)
				{
					reAttempt = true;
				}
			}
			finally
			{
				if (reAttempt)
				{
					report();
				}
				else
				{
					InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(setPageStatus), new object[] { pageNormal });
					InvokeManager.SetEnabled(butReport, true);
					InvokeManager.CloseForm(this);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionDialog));
			this.butIgnore = new Dranefen.GUI.Button();
			this.butReport = new Dranefen.GUI.Button();
			this.page1Information = new System.Windows.Forms.Label();
			this.panel1label = new System.Windows.Forms.Label();
			this.butDetails = new Dranefen.GUI.Button();
			this.panelsError = new Dranefen.GUI.PanelsHost();
			this.pageNormal = new Dranefen.GUI.HostedPanel();
			this.pageStatus = new Dranefen.GUI.HostedPanel();
			this.loadingControl1 = new Dranefen.GUI.LoadingControl();
			this.labelProgress = new System.Windows.Forms.Label();
			this.butClose = new Dranefen.GUI.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.ContainerPanel.SuspendLayout();
			this.panelsError.SuspendLayout();
			this.pageNormal.SuspendLayout();
			this.pageStatus.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.loadingControl1)).BeginInit();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			//
			// ContainerPanel
			//
			this.ContainerPanel.Controls.Add(this.panelsError);
			this.ContainerPanel.Controls.Add(this.panel3);
			this.ContainerPanel.Size = new System.Drawing.Size(434, 106);
			//
			// butIgnore
			//
			this.butIgnore.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.butIgnore.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.butIgnore.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.butIgnore.DialogResult = DialogResult.Cancel;
			this.butIgnore.Image = null;
			this.butIgnore.Location = new System.Drawing.Point(7, 59);
			this.butIgnore.Name = "butIgnore";
			this.butIgnore.Size = new System.Drawing.Size(113, 22);
			this.butIgnore.SkinPath = "buttons\\LightBlue";
			this.butIgnore.TabIndex = 2;
			this.butIgnore.Text = "Ignore";
			this.butIgnore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// butReport
			//
			this.butReport.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.butReport.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.butReport.Image = null;
			this.butReport.Location = new System.Drawing.Point(7, 3);
			this.butReport.Name = "butReport";
			this.butReport.Size = new System.Drawing.Size(113, 22);
			this.butReport.SkinPath = "buttons\\LightBlue";
			this.butReport.TabIndex = 0;
			this.butReport.Text = "Report Error";
			this.butReport.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.butReport.Click += new System.EventHandler(this.butReport_Click);
			//
			// page1Information
			//
			this.page1Information.Dock = DockStyle.Fill;
			this.page1Information.Location = new System.Drawing.Point(0, 18);
			this.page1Information.Name = "page1Information";
			this.page1Information.Size = new System.Drawing.Size(311, 88);
			this.page1Information.TabIndex = 3;
			this.page1Information.Text = resources.GetString("page1Information.Text");
			//
			// panel1label
			//
			this.panel1label.Dock = DockStyle.Top;
			this.panel1label.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.panel1label.Location = new System.Drawing.Point(0, 0);
			this.panel1label.Name = "panel1label";
			this.panel1label.Size = new System.Drawing.Size(311, 18);
			this.panel1label.TabIndex = 2;
			this.panel1label.Text = "An error occurred in the application";
			//
			// butDetails
			//
			this.butDetails.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.butDetails.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.butDetails.Image = null;
			this.butDetails.Location = new System.Drawing.Point(7, 26);
			this.butDetails.Name = "butDetails";
			this.butDetails.Size = new System.Drawing.Size(113, 22);
			this.butDetails.SkinPath = "buttons\\LightBlue";
			this.butDetails.TabIndex = 1;
			this.butDetails.Text = "Details";
			this.butDetails.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.butDetails.Click += new System.EventHandler((sender,e)=>
			{
				ExceptionInformation ei = new ExceptionInformation(this._customInformation, this._exception);
				try { ei.ShowDialog(this); }
				finally { ei.Dispose(); ei = null; }
			});
			//
			// panelsError
			//
			this.panelsError.Controls.Add(this.pageNormal);
			this.panelsError.Controls.Add(this.pageStatus);
			this.panelsError.Dock = DockStyle.Fill;
			this.panelsError.Location = new System.Drawing.Point(0, 0);
			this.panelsError.Name = "panelsError";
			this.panelsError.SelectedIndex = 1;
			this.panelsError.SelectedPanel = this.pageStatus;
			this.panelsError.Size = new System.Drawing.Size(311, 106);
			this.panelsError.TabIndex = 5;
			//
			// pageNormal
			//
			this.pageNormal.Controls.Add(this.page1Information);
			this.pageNormal.Controls.Add(this.panel1label);
			this.pageNormal.Image = null;
			this.pageNormal.Location = new System.Drawing.Point(0, 0);
			this.pageNormal.Name = "pageNormal";
			this.pageNormal.Size = new System.Drawing.Size(311, 106);
			this.pageNormal.TabFontColor = System.Drawing.Color.Empty;
			this.pageNormal.Text = "pageNormal";
			//
			// pageStatus
			//
			this.pageStatus.Controls.Add(this.loadingControl1);
			this.pageStatus.Controls.Add(this.labelProgress);
			this.pageStatus.Image = null;
			this.pageStatus.Location = new System.Drawing.Point(0, 0);
			this.pageStatus.Name = "pageStatus";
			this.pageStatus.Size = new System.Drawing.Size(311, 106);
			this.pageStatus.TabFontColor = System.Drawing.Color.Empty;
			this.pageStatus.Text = "Error";
			//
			// loadingControl1
			//
			this.loadingControl1.Location = new System.Drawing.Point(5, 45);
			this.loadingControl1.Name = "loadingControl1";
			this.loadingControl1.Size = new System.Drawing.Size(16, 16);
			this.loadingControl1.TabIndex = 1;
			this.loadingControl1.Text = "loadingControl1";
			//
			// labelProgress
			//
			this.labelProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			this.labelProgress.Location = new System.Drawing.Point(27, 0);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new System.Drawing.Size(284, 106);
			this.labelProgress.TabIndex = 0;
			this.labelProgress.Text = "Sending error details...do not shut down application.";
			this.labelProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// butClose
			//
			this.butClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.butClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.butClose.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.butClose.Image = null;
			this.butClose.Location = new System.Drawing.Point(7, 82);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(113, 22);
			this.butClose.SkinPath = "buttons\\LightBlue";
			this.butClose.TabIndex = 3;
			this.butClose.Text = "OK";
			this.butClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.butClose.Click += new System.EventHandler(this.butIgnore_Click);
			//
			// panel3
			//
			this.panel3.Controls.Add(this.butReport);
			this.panel3.Controls.Add(this.butIgnore);
			this.panel3.Controls.Add(this.butDetails);
			this.panel3.Controls.Add(this.butClose);
			this.panel3.Dock = DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(311, 0);
			this.panel3.Name = "panel1";
			this.panel3.Size = new System.Drawing.Size(123, 106);
			this.panel3.TabIndex = 0;
			//
			// ExceptionDialog
			//
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(444, 138);
			this.Name = "ExceptionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Exception Occurred";
			this.TopMost = true;
			this.ContainerPanel.ResumeLayout(false);
			this.panelsError.ResumeLayout(false);
			this.pageNormal.ResumeLayout(false);
			this.pageStatus.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.loadingControl1)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

	}
}
#endif
