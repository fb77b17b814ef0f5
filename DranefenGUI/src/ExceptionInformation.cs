/*
 * Shows a caller-supplied message followed by a readable dump of an exception and each of its
 * inner exceptions, in a read-only, scrollable text box. The constructor joins the message, a
 * blank line and the text built by SeriliazeException, which walks the inner-exception chain by
 * calling itself.
 */
using System;

using System.Windows.Forms;

using System.ComponentModel;

using System.Drawing;

using System.Text;



namespace Dranefen.GUI

{

	/// <summary>Defines an exception information dialog.</summary>

	public sealed class ExceptionInformation : SkinnedForm

	{

		/// <summary>Creates an exception information dialog object.</summary>

		/// <param name="info">Information.</param>

		/// <param name="exception">Exception.</param>

		public ExceptionInformation(string info, Exception exception)

		{

			this.InitializeComponent();

			string text = string.Empty;

			text += info + "\r\n";

			text += "\r\n";

			// exception must not be null, since SeriliazeException starts by calling GetType on
			// it.
			text += SeriliazeException(string.Empty, exception);



			this.textBox.Text = text;

			// Puts the caret at the start of the text with nothing selected.
			this.textBox.SelectionStart = 0;

			this.textBox.SelectionLength = 0;

		}



		/// <summary>Clean up any resources being used.</summary>

		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>

		protected override void Dispose(bool disposing)

		{

			if (disposing && (this.components != null))

				this.components.Dispose();

			base.Dispose(disposing);

		}



		#region Windows Form Designer generated code



		/// <summary>Required method for Designer support.</summary>

		private void InitializeComponent()

		{

			this.textBox = new System.Windows.Forms.TextBox();

			this.ContainerPanel.SuspendLayout();

			this.SuspendLayout();

			// 

			// ContainerPanel

			// 

			this.ContainerPanel.Controls.Add(this.textBox);

			this.ContainerPanel.Size = new Size(590, 368);

			// 

			// textBox

			// 

			this.textBox.BackColor = Color.White;

			this.textBox.BorderStyle = BorderStyle.None;

			this.textBox.Dock = DockStyle.Fill;

			this.textBox.Location = new Point(0, 0);

			this.textBox.Multiline = true;

			this.textBox.Name = "textBox";

			this.textBox.ReadOnly = true;

			this.textBox.ScrollBars = ScrollBars.Vertical;

			this.textBox.Size = new Size(590, 368);

			this.textBox.TabIndex = 0;

			// 

			// ExceptionInformation

			// 

			this.CanSize = false;

			this.ClientSize = new Size(600, 400);

			this.Location = new Point(0, 0);

			this.Name = "ExceptionInformation";

			this.ShowInTaskbar = false;

			this.StartPosition = FormStartPosition.CenterScreen;

			this.Text = "Exception Information";

			this.TopMost = true;

			this.ContainerPanel.ResumeLayout(false);

			this.ContainerPanel.PerformLayout();

			this.ResumeLayout(false);

		}



		#endregion



		#region Methods



		/// <summary>Serializes the exception information.</summary>

		/// <param name="prefix">Prefix text to add.</param>

		/// <param name="exception">The exception information to serialize.</param>

		/// <returns>Text.</returns>

		private string SeriliazeException(string prefix, Exception exception)

		{

			StringBuilder builder = new StringBuilder();

			builder.Append(prefix).Append("Type: ").AppendLine(exception.GetType().Name);

			builder.Append(prefix).Append("Message: ").AppendLine(exception.Message);

			builder.Append(prefix).Append("Source: ").AppendLine(exception.Source);

			builder.AppendLine();

			// The stack trace is appended without a trailing line break; the blank lines added
			// below separate it from an inner exception's dump.
			builder.Append(prefix).AppendLine("Stack trace:").Append(exception.StackTrace);

			if (exception.InnerException != null)

			{

				builder.AppendLine("\r\n");

				// Each level of nesting adds "--" to the prefix, so the first inner exception's
				// lines start with "--" and the next one's with "----"; the recursion ends at the
				// exception whose InnerException is null.
				builder.AppendLine(SeriliazeException(prefix + "--", exception.InnerException));

			}

			return builder.ToString();

		}



		#endregion



		#region Fields



		/// <summary>Required designer variable.</summary>

		private IContainer components;



		/// <summary>Text box showing the exception information.</summary>

		private System.Windows.Forms.TextBox textBox;



		#endregion

	}

}
