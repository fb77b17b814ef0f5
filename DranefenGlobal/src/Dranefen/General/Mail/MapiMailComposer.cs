using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Dranefen.General.Mail
{
	/// <summary>
	/// Opens a new message, with a subject, a body and attached files, in the system's mail client
	/// through Simple MAPI (mapi32.dll).
	/// </summary>
	public class MapiMailComposer
	{
		private const int MAPI_LOGON_UI = 0x00000001;
		private const int MAPI_DIALOG = 0x00000008;
		private const int MAPI_USER_ABORT = 1;
		private const int MAPI_E_NO_CLIENT = 18;

		private string subject;
		private string body;
		private List<string> files = new List<string>();
		private Control owner;

		/// <summary>
		/// Occurs when the mail client reports an error or can't be reached.
		/// </summary>
		public event EventHandler<MapiDialogErrorEventArgs> MapiDialogError;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapiMailComposer"/> class.
		/// </summary>
		/// <param name="subject">The subject of the message.</param>
		/// <param name="body">The plain-text body of the message.</param>
		public MapiMailComposer(string subject, string body)
		{
			this.subject = subject;
			this.body = body;
		}

		/// <summary>
		/// Gets the paths of the files attached to the message.
		/// </summary>
		public List<string> Files
		{
			get { return this.files; }
		}

		/// <summary>
		/// Gets the control the mail client's window was opened for, or null.
		/// </summary>
		public Control Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Opens the message in the mail client.
		/// </summary>
		public void ShowDialog()
		{
			ShowDialog(null);
		}

		/// <summary>
		/// Opens the message in the mail client, over the window of the owner.
		/// </summary>
		/// <param name="owner">The owner, or null.</param>
		public void ShowDialog(Control owner)
		{
			this.owner = owner;

			MapiMessage message = new MapiMessage();
			message.Subject = this.subject;
			message.NoteText = this.body;

			int size = Marshal.SizeOf(typeof(MapiFileDesc));
			IntPtr filesHandle = IntPtr.Zero;
			int result;
			try
			{
				if (this.files.Count > 0)
				{
					filesHandle = Marshal.AllocHGlobal(size * this.files.Count);
					for (int i = 0; i < this.files.Count; i++)
					{
						MapiFileDesc file = new MapiFileDesc();
						file.Position = -1;
						file.Path = this.files[i];
						file.Name = System.IO.Path.GetFileName(this.files[i]);
						Marshal.StructureToPtr(file, new IntPtr(filesHandle.ToInt64() + i * size), false);
					}
					message.FileCount = this.files.Count;
					message.Files = filesHandle;
				}

				IntPtr hwnd = owner != null ? owner.Handle : IntPtr.Zero;
				result = MAPISendMail(IntPtr.Zero, hwnd, message, MAPI_DIALOG | MAPI_LOGON_UI, 0);
			}
			catch (DllNotFoundException)
			{
				result = MAPI_E_NO_CLIENT;
			}
			catch (EntryPointNotFoundException)
			{
				result = MAPI_E_NO_CLIENT;
			}
			finally
			{
				if (filesHandle != IntPtr.Zero)
				{
					for (int i = 0; i < this.files.Count; i++)
					{
						Marshal.DestroyStructure(new IntPtr(filesHandle.ToInt64() + i * size), typeof(MapiFileDesc));
					}
					Marshal.FreeHGlobal(filesHandle);
				}
			}

			// A message the user closed without sending is no error.
			if (result != 0 && result != MAPI_USER_ABORT && this.MapiDialogError != null)
			{
				this.MapiDialogError(this, new MapiDialogErrorEventArgs(result));
			}
		}

		[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
		private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

		/// <summary>
		/// A message (MapiMessage).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiMessage
		{
			public int Reserved;
			public string Subject;
			public string NoteText;
			public string MessageType;
			public string DateReceived;
			public string ConversationID;
			public int Flags;
			public IntPtr Originator;
			public int RecipCount;
			public IntPtr Recips;
			public int FileCount;
			public IntPtr Files;
		}

		/// <summary>
		/// An attached file (MapiFileDesc).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiFileDesc
		{
			public int Reserved;
			public int Flags;
			public int Position;
			public string Path;
			public string Name;
			public IntPtr Type;
		}
	}
}
