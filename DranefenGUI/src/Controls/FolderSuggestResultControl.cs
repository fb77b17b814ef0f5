/*
 * A user control that shows one suggested folder as a bold link, naming the last segment of its
 * path, above the full path in small gray text. Clicking the link raises FolderClicked with the
 * stored path. The folder is fixed at construction and can only be read afterwards.
 */
namespace Dranefen.GUI.Controls {
	using System.Windows.Forms;
	using System;

	public class FolderSuggestResultControl : UserControl {

		private System.ComponentModel.IContainer components;
		private LinkLabel linkLabel;
		private Label pathLabel;
		private EventHandler<FolderSuggestEventArgs> folderClicked;
		private string folder;

		public FolderSuggestResultControl(string folder) {
			this.InitializeComponent();
			// GetFileName keeps only the text after the last separator; for example,
			// "C:\Data\Music" shows as "Music".
			var normalizedPath = System.IO.Path.GetFileName(folder);
			this.linkLabel.Text = normalizedPath;
			this.pathLabel.Text = folder;
			// This is set after Text so that the whole shown name is clickable.
			this.linkLabel.LinkArea = new LinkArea(0, normalizedPath.Length);
			this.folder = folder;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The path label is added before the link, so the link docks to the top first and the path
		/// label fills the space below it.
		/// </summary>
		private void InitializeComponent() {
			this.linkLabel = new LinkLabel();
			this.pathLabel = new Label();
			base.SuspendLayout();
			this.linkLabel.AutoEllipsis = true;
			this.linkLabel.Dock = DockStyle.Top;
			this.linkLabel.Font = new System.Drawing.Font(r.fs(988735147), 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(0, 0x88, 0xcc);
			this.linkLabel.Location = new System.Drawing.Point(0, 0);
			this.linkLabel.Name = r.fs(988736990);
			this.linkLabel.Padding = new Padding(2, 2, 2, 0);
			this.linkLabel.Size = new System.Drawing.Size(200, 18);
			this.linkLabel.TabIndex = 0;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = r.fs(988736942);
			this.linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabel.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0x88, 0xcc);
			this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
			this.pathLabel.Dock = DockStyle.Fill;
			this.pathLabel.Font = new System.Drawing.Font(r.fs(988735147), 7f);
			this.pathLabel.ForeColor = System.Drawing.Color.DarkGray;
			this.pathLabel.Location = new System.Drawing.Point(0, 0x12);
			this.pathLabel.Name = r.fs(988736931);
			this.pathLabel.Padding = new Padding(2, 0, 2, 2);
			this.pathLabel.Size = new System.Drawing.Size(200, 14);
			this.pathLabel.TabIndex = 1;
			this.pathLabel.Text = r.fs(988736945);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 14f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.pathLabel);
			base.Controls.Add(this.linkLabel);
			base.Font = new System.Drawing.Font(r.fs(988735147), 8.25f);
			base.Name = r.fs(988736899);
			base.Size = new System.Drawing.Size(200, 0x20);
			base.ResumeLayout(false);
		}

		public event EventHandler<FolderSuggestEventArgs> FolderClicked {
			add {
				EventHandler<FolderSuggestEventArgs> handler2;
				EventHandler<FolderSuggestEventArgs> current = this.folderClicked;
				do {
					handler2 = current;
					// The handler is combined against a snapshot and stored only if the field
					// still holds that snapshot; otherwise the loop retries, so a handler added at
					// the same time is not lost.
					EventHandler<FolderSuggestEventArgs> handler3 = (EventHandler<FolderSuggestEventArgs>) Delegate.Combine(handler2, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<FolderSuggestEventArgs>>(ref this.folderClicked, handler3, handler2);
				} while (current != handler2);
			}
			remove {
				EventHandler<FolderSuggestEventArgs> handler2;
				EventHandler<FolderSuggestEventArgs> current = this.folderClicked;
				do {
					handler2 = current;
					EventHandler<FolderSuggestEventArgs> handler3 = (EventHandler<FolderSuggestEventArgs>) Delegate.Remove(handler2, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<FolderSuggestEventArgs>>(ref this.folderClicked, handler3, handler2);
				} while (current != handler2);
			}
		}

		protected void OnFolderClicked(object sender, FolderSuggestEventArgs e) {
			if (this.folderClicked != null) {
				this.folderClicked(sender, e);
			}
		}

		private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// The sender is this control, not the inner LinkLabel.
			this.OnFolderClicked(this, new FolderSuggestEventArgs(this.folder));
		}

		public string Folder {
			get {
				return this.folder;
			}
		}

		public System.Drawing.Font LinkFont {
			get {
				return this.linkLabel.Font;
			}
			// Only the link label's font changes; the path label keeps its own.
			set {
				this.linkLabel.Font = value;
			}
		}
	}
}
