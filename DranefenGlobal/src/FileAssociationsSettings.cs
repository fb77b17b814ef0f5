/*
 * Reads and writes the Windows registry entries that decide which list entries open with this
 * application, which icon variant its files show, and whether an extra property string is
 * registered for Explorer. The constructor builds m_appName and m_backupProp, and LoadSettings
 * then copies the registry state into the list check boxes, the track bar and checkBox1. The UI
 * event handlers only set m_settingsChanged. SaveSettings writes back to the registry only when
 * that flag is set and the control is still enabled, and a failed load disables the control, so
 * nothing is written afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dranefen.GUI;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;

namespace Dranefen.Global
{
	/// <summary>
	/// Summary description for FileAssociationsSettings.
	/// </summary>
	public sealed class FileAssociationsSettings : UserControl
	{
		/// <summary>
		/// Dirty flag: set by every list, button, check box and track bar handler, cleared at the
		/// start of LoadSettings, and checked by SaveSettings before it writes anything.
		/// </summary>
		bool m_settingsChanged;
		/// <summary>
		/// Becomes true when LoadExtensions finds at least one list entry whose open command
		/// already names m_appName.
		/// </summary>
		bool m_unknownFiles;
		/// <summary>
		/// Set in LoadFileActions to whether the SystemFileAssociations key for m_appName exists.
		/// </summary>
		bool m_explorerRestartNeeded;
		/// <summary>
		/// Also written as the default value of each associated open\command key and used as the
		/// value name under OpenWithProgids; for a product name "Foo.exe" it becomes "Foo File".
		/// </summary>
		string m_appName; // name of the application in registry (product name without .exe extension)
		/// <summary>
		/// Value name that holds the prior default value in open\command keys, or the prior ProgId
		/// in the per-user extension key, so disassociation can restore it.
		/// </summary>
		string m_backupProp; // name of the property for backup
		private Dranefen.GUI.GroupBox IconGroupBox;
		private Dranefen.GUI.GroupBox otherGroupBox;
		private Dranefen.GUI.GroupBox actionsGroupBox;
		private Dranefen.GUI.CheckBox checkBox1;
		private Dranefen.GUI.Button okBtn;
		private Dranefen.GUI.Button cancelBtn;

		private Dranefen.GUI.PictureBox logoPictureBox;
		private HorizontalTrackBar horizontalTrackBar;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

		/// <summary>
		/// Disposed in Dispose when it is not null.
		/// </summary>
		System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Shell notification, sent after the icon path is rewritten so Explorer reloads
		/// association icons.
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern void SHChangeNotify(HChangeNotifyEventID wEventId,HChangeNotifyFlags uFlags,IntPtr dwItem1,IntPtr dwItem2);

		/// <summary>
		/// Initializes a new instance of the <see cref="T:FileAssociationsSettings"/> class.
		/// </summary>
		public FileAssociationsSettings()
		{
			// Must run before LoadSettings, which reads listView1 items and sets checkBox1,
			// horizontalTrackBar and IconGroupBox.
			InitializeComponent();
			// Replace strips every ".exe" occurrence, not only a trailing one.
			m_appName = string.Format("{0} File", System.Windows.Forms.Application.ProductName.Replace(".exe", string.Empty));
			m_backupProp = string.Format("{0}.Backup", m_appName);
			// Depends on m_appName and m_backupProp being set on the two lines above.
			LoadSettings();
		}

		/// <summary>
		/// Static initializer runs once per process; the result is appended to the property string
		/// written by manageFileCreation.
		/// </summary>
		static string m_activeVersion = GetActiveVersion();
		// gets the app version from the registry
		private static string GetActiveVersion()
		{
			RegistryKey key = MainApplication.GetActiveVersionKey();
			// The as-cast yields null when the value is missing or is not a string.
			return key.GetValue("VersionNumber") as string;
		}

		/// <summary>
		/// Loads the file assotiations settings from registry to al list and device image path
		/// </summary>
		public void LoadSettings()
		{
			// Cleared before the registry reads begin.
			m_settingsChanged = false;
			try
			{
				// LoadExtensions and LoadIconExtensionPriority can each disable IconGroupBox when
				// a registry key is missing, which later makes SaveSettings skip the icon rewrite.
				LoadExtensions();
				LoadIconExtensionPriority();
				LoadFileActions();
			}
			catch (Exception e)
			{
				MsgBox.Show(string.Format("Error Loading File Association Settings: \r\n\r\n{0}",e.Message),"Error Loading Settings", 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, this);
				// A disabled control makes SaveSettings return immediately, so a partial load is
				// never written back.
				this.Enabled = false;
			}
		}

		/// <summary>
		/// Loads the state of the additional file actions from the registry.
		/// </summary>
		private void LoadFileActions()
		{
			RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"SystemFileAssociations\" + m_appName);
			// Only the key's existence is tested; its contents are not read.
			checkBox1.Checked = key != null;
			m_explorerRestartNeeded = key != null;
		}

		/// <summary>
		/// Loads the icon priority from the default icon path of the device image stored in
		/// the registry directory \HKLM\Software\Classes\[application name]\DefaultIcon\.
		/// </summary>
		private void LoadIconExtensionPriority()
		{
			// Opened read-only; a missing key disables the icon group instead of creating
			// anything.
			RegistryKey deviceImageKey = Registry.LocalMachine.OpenSubKey(@"Software\Classes\" + m_appName + @"\DefaultIcon");
			int priority = 0;
			string tempImgPath = null;
			if (deviceImageKey != null)
			{				
				// read image path
				tempImgPath = deviceImageKey.GetValue(string.Empty) as string;
				if (tempImgPath !=  null)
				{			
					try
					{
						// Get the priority string and convert it to int
						string fileName = Path.GetFileNameWithoutExtension(tempImgPath);
						// The priority is the last character of the file name without extension:
						// for "C:\Icons\dev3" the name is "dev3" and the priority is 3. A
						// non-digit leaves priority at 0, and an empty name makes Substring throw,
						// which the catch turns into a null path.
						int.TryParse(fileName.Substring(fileName.Length -1,1),out priority);
					}
					catch
					{
						tempImgPath = null;
					}
				}
				// A priority of 0, whether from a missing value or an unparsable one, is shown as
				// 1, the track bar's minimum.
				if (priority == 0)
					horizontalTrackBar.Value = 1;
				else
					horizontalTrackBar.Value = priority;
				deviceImageKey.Close();
			}
			else
				IconGroupBox.Enabled = false;
		}

		/// <summary>
		/// Loads the extensions from the registry into the list view
		/// </summary>
		private void LoadExtensions()
		{
			// Reset first because the loop only ORs true results into the flag.
			m_unknownFiles = false;
			for (int i = 0; i < listView1.Items.Count; ++i)
			{
				string extName = listView1.Items[i].Text;
				// The item's display text, such as "Photos" or ".pdf", is used directly as the
				// class key name.
				listView1.Items[i].Checked = IsAssoted(extName);
				m_unknownFiles = m_unknownFiles | listView1.Items[i].Checked;
			}
		}

		/// <summary>
		/// Checks if the specified extensions contains the registry assosiated verb for the 
		/// specified extension.
		/// </summary>
		/// <param name="extName"></param>
		/// <returns></returns>
		private bool IsAssoted(string extName)
		{
			bool returnValue = false;
			// Only the HKLM\Software\Classes view is read, although SaveSettings writes both this
			// view and HKCR.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Classes\{0}\shell\open\command",extName));
			// An entry counts as associated only when the default value equals m_appName exactly.
			// A missing command key also disables IconGroupBox as a side effect.
			if (key != null)
			{
				returnValue = (key.GetValue(string.Empty) as string) == m_appName;
				key.Close();
			}
			else
				IconGroupBox.Enabled = false;
			return returnValue;
		}

		/// <summary>
		/// Saves the settings to the registry if they were changed.
		/// </summary>
		public void SaveSettings()
		{
			// user have not changed the settings do not update the registry
			if (!this.Enabled || !m_settingsChanged)
				return;
			// Writes already done before an exception are not rolled back; the catch blocks only
			// report the error.
			try
			{
				// only if there are check boxes enabled file assotiations are changed
				if (otherGroupBox.Enabled)
				{
					bool changed = false;
					for (int i = 0; i < listView1.Items.Count; ++i)
					{
						string extName = listView1.Items[i].Text;

						// Each entry is written to both the HKCR view and the
						// HKLM\Software\Classes view, then its per-user OpenWithProgids entry is
						// adjusted.
						AssociateFile(RegistryHive.ClassesRoot,extName,listView1.Items[i].Checked);
						AssociateFile(RegistryHive.LocalMachine,extName,listView1.Items[i].Checked);

						manageBackup(extName,listView1.Items[i].Checked);
						changed = changed | listView1.Items[i].Checked;
					}
				}
				// Runs regardless of whether any list entry changed, so the property-string keys
				// are recreated or deleted on every save.
				if (actionsGroupBox.Enabled)
				{
					manageFileCreation();
				}
				if (IconGroupBox.Enabled)
				{
					deviceImageReCreation();

					// Sent only when the icon group is enabled, since only then did the default
					// icon change.
					SHChangeNotify(HChangeNotifyEventID.SHCNE_ASSOCCHANGED, HChangeNotifyFlags.SHCNF_IDLIST,IntPtr.Zero, IntPtr.Zero);
				}
			}
			catch (System.Security.SecurityException)
			{
				// SecurityException is caught first so that missing registry permissions get the
				// plain administrator message.
				MsgBox.Show("Cannot Save Registry Settings. Please Run the Application as Administrator.","Error Saving Settings", 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, this);
			}
			catch(Exception e)
			{
				MsgBox.Show(string.Format("Cannot Save Registry Settings.\r\n{0}\r\nPlease Run the Application as Administrator.",e.Message),"Error Saving Settings", 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, this);
			}
		}

		/// <summary>
		/// Manages the backup resource in registry for the associations.
		/// </summary>
		/// <param name="extension">The extension to manage.</param>
		/// <param name="associate">if set to <c>true</c> new extension has been associated.</param>
		private void manageBackup(string extension,bool associate)
		{
			// Opened writable under HKCU; if the extension key does not exist, no per-user backup
			// or restore happens.
			RegistryKey fileExt = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\Classes\{0}",extension),true);
			RegistryKey backKey = null;
			if (fileExt !=null)
			{
				if (associate)
				{
					// On association, the previous ProgId is read from the OpenWithProgids value
					// named m_appName.
					backKey = fileExt.OpenSubKey(@"OpenWithProgids");
					string previousProgId = string.Empty;
					if (backKey != null)
					{
						previousProgId = backKey.GetValue(m_appName) as string;
						if (previousProgId ==  null)
							previousProgId = string.Empty;
					}
					
					// Only a non-empty previous ProgId that differs from m_appName triggers a
					// change. The whole OpenWithProgids key is deleted and recreated holding only
					// m_appName = m_appName, with the old ProgId saved under m_backupProp. With no
					// prior value, nothing is written.
					if (!string.IsNullOrEmpty(previousProgId) && previousProgId != m_appName)
					{
						if (backKey != null)
							fileExt.DeleteSubKey(@"OpenWithProgids");
						fileExt.SetValue(m_backupProp,previousProgId,RegistryValueKind.String);
						backKey = fileExt.CreateSubKey(@"OpenWithProgids");
	
						backKey.SetValue(m_appName,m_appName,RegistryValueKind.String);
					}
				}
				else
				{
					// On disassociation, a restore happens only when the m_appName value under
					// OpenWithProgids equals m_appName.
					backKey = fileExt.OpenSubKey(@"OpenWithProgids");
					if (backKey != null)
					{
						string currentProgId = backKey.GetValue(m_appName) as string;
						if (currentProgId == m_appName)
						{
							string previousProgId = fileExt.GetValue(m_backupProp) as string;
							if (previousProgId == null)
								previousProgId = string.Empty;

							// The key is dropped and rebuilt only if a backup exists, with the
							// backed-up ProgId stored under the m_appName value name.
							fileExt.DeleteSubKey(@"OpenWithProgids");
							if (!string.IsNullOrEmpty(previousProgId))
							{
								backKey = fileExt.CreateSubKey(@"OpenWithProgids");
								backKey.SetValue(m_appName, previousProgId, RegistryValueKind.String);
							}

							fileExt.DeleteValue(m_backupProp);
						}
					}
				}
				// Both handles are closed only on the path where the extension key was found.
				fileExt.Close();
				if (backKey != null)
					backKey.Close();
			}

		}

		/// <summary>
		/// Creates the device image icon to priority priority sub deirectory.
		/// </summary>
		private void deviceImageReCreation()
		{
			// CreateSubKey opens or creates the key writable, so the icon path is written even
			// when DefaultIcon did not exist before.
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Classes\" + m_appName + @"\DefaultIcon");
			if (key != null)
			{
				// The path is the application location followed directly by the track bar value
				// (location "X" with value 3 gives "X3"); LoadIconExtensionPriority reads the last
				// character back as the priority.
				key.SetValue(string.Empty,string.Format(@"{0}{1}",MainApplication.ApplicationLocation,horizontalTrackBar.Value));
				key.Close();
			}
			key = Registry.ClassesRoot.CreateSubKey(m_appName + @"\DefaultIcon");
			if (key != null)
			{
				key.SetValue(string.Empty,string.Format(@"{0}{1}",MainApplication.ApplicationLocation,horizontalTrackBar.Value));
				key.Close();
			}
		}

		/// <summary>
		/// Manages the file "Actions" registry entries.
		/// </summary>
		private void manageFileCreation()
		{
			// if selected set the properties set otherwise delete registy properties for extension
			if (checkBox1.Checked)
			{
				// The same literal, with m_activeVersion appended, is written to both the
				// SystemFileAssociations key and the ColumnHandlers key.
				RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"SystemFileAssociations\" + m_appName);
				key.SetValue(string.Empty,@"prop:System.ContentType;System.PropGroup.FileSystem;System.DateCreated;System.DateModified;System.Size;System.FileAttributes;System.FileOwner;System.FileVersion;*System.KindText;*System.Photo.DateTaken;*System.ImageParsingName;*System.DRM.IsProtected;*System.ComputerName" + m_activeVersion,RegistryValueKind.String);
				key.Close();

				key = Registry.ClassesRoot.CreateSubKey(@"Directory\Shellex\ColumnHandlers\" + m_appName);
				key.SetValue(string.Empty,@"prop:System.ContentType;System.PropGroup.FileSystem;System.DateCreated;System.DateModified;System.Size;System.FileAttributes;System.FileOwner;System.FileVersion;*System.KindText;*System.Photo.DateTaken;*System.ImageParsingName;*System.DRM.IsProtected;*System.ComputerName" + m_activeVersion,RegistryValueKind.String);
				key.Close();
			}
			else
			{
				// Existence is checked first because DeleteSubKey throws when the key is missing;
				// the handle is closed before deletion.
				RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"SystemFileAssociations\" + m_appName);
				if (key != null)
				{
					key.Close();
					Registry.ClassesRoot.DeleteSubKey(@"SystemFileAssociations\" + m_appName);
				}
				key = Registry.ClassesRoot.OpenSubKey(@"Directory\Shellex\ColumnHandlers\" + m_appName);
				if (key != null)
				{
					key.Close();
					Registry.ClassesRoot.DeleteSubKey(@"Directory\Shellex\ColumnHandlers\" + m_appName);
				}
			}
		}


		/// <summary>
		/// Sets the file association in the specified registry hive.
		/// </summary>
		/// <param name="hiveName">Name of the hive to be set.</param>
		/// <param name="extName">Name of the extension the association is set to.</param>
		/// <param name="associate">if set to <c>true</c> associate</param>
		private void AssociateFile(RegistryHive hiveName, string extName, bool associate)
		{
			RegistryKey key = null;
			// set registry verb value
			if (hiveName == RegistryHive.ClassesRoot)
			{
				// HKCR uses "<ext>\shell\open\command", and HKLM uses the same path under
				// Software\Classes. CreateSubKey leaves the key in place whether or not the entry
				// is being associated.
				key = Registry.ClassesRoot.CreateSubKey(string.Format(@"{0}\shell\open\command",extName));
			}
			else
			{
				key = Registry.LocalMachine.CreateSubKey(string.Format(@"Software\Classes\{0}\shell\open\command",extName));
			}
			if (key != null)
			{
				if (associate)
				{
					// The current default is backed up only if it is not already m_appName, so
					// repeated saves do not overwrite the backup with the application's own name.
					// A missing default is stored as an empty string.
					string extBackup = key.GetValue(string.Empty) as string;
					if (extBackup == null)
						extBackup = string.Empty;
					// copy the current value to the prpperty resource
					if (extBackup != m_appName)
					{
						key.SetValue(m_backupProp,extBackup,RegistryValueKind.String);
						key.SetValue(string.Empty,m_appName,RegistryValueKind.String);
					}
				}
				else
				{
					string content = key.GetValue(string.Empty) as string;
					// A default that names another application is left untouched. Otherwise the
					// backup, or an empty string if none exists, becomes the default again.
					if (content == m_appName)
					{
						string test = key.GetValue(m_backupProp) as string;
						if (test == null)
							test = string.Empty;
						key.SetValue(string.Empty,test,RegistryValueKind.String);
						key.DeleteValue(m_backupProp);
					}
				}
				key.Close();
			}
		}

		// All event handlers

		/// <summary>
		/// Handles the Click event of the refreshButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void refreshButton_Click(object sender, EventArgs e)
		{
			// Wired to the button labelled "Clear"; it unchecks every entry and marks the settings
			// dirty.
			for (int i = 0; i < listView1.Items.Count; ++i)
			{
				listView1.Items[i].Checked = false;
			}
			m_settingsChanged = true;
		}

		/// <summary>
		/// Handles the CheckedChanged event of the checkBox1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			// Marks the settings dirty so SaveSettings rewrites or removes the property-string
			// keys.
			m_settingsChanged = true;
		}

		/// <summary>
		/// Handles the ItemChecked event of the listView1 control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.ItemCheckedEventArgs"/> instance containing the event data.</param>
		private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Raised for every item check change, including the bulk changes made by the Select
			// All and Clear buttons.
			m_settingsChanged = true;
		}
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on explicit disposal, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Photos");
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Documents");
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Music");
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Videos");
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("Playlists");
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("Others");
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem(".pdf");
			this.otherGroupBox = new Dranefen.GUI.GroupBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.cancelBtn = new Dranefen.GUI.Button();
			this.okBtn = new Dranefen.GUI.Button();
			this.IconGroupBox = new Dranefen.GUI.GroupBox();
			this.horizontalTrackBar = new Dranefen.GUI.HorizontalTrackBar();
			this.logoPictureBox = new Dranefen.GUI.PictureBox();
			this.actionsGroupBox = new Dranefen.GUI.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBox1 = new Dranefen.GUI.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.otherGroupBox.SuspendLayout();
			this.IconGroupBox.SuspendLayout();
			this.actionsGroupBox.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// otherGroupBox
			// 
			this.otherGroupBox.CaptionColor = System.Drawing.Color.Black;
			this.otherGroupBox.Controls.Add(this.listView1);
			this.otherGroupBox.Controls.Add(this.cancelBtn);
			this.otherGroupBox.Controls.Add(this.okBtn);
			this.otherGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.otherGroupBox.Location = new System.Drawing.Point(0, 42);
			this.otherGroupBox.Name = "otherGroupBox";
			this.otherGroupBox.Size = new System.Drawing.Size(229, 258);
			this.otherGroupBox.TabIndex = 0;
			this.otherGroupBox.Text = "Supported File Types:";
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.BackColor = System.Drawing.Color.White;
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView1.CheckBoxes = true;
			this.listView1.FullRowSelect = true;
			listViewItem1.StateImageIndex = 0;
			listViewItem2.StateImageIndex = 0;
			listViewItem3.StateImageIndex = 0;
			listViewItem4.StateImageIndex = 0;
			listViewItem5.StateImageIndex = 0;
			listViewItem6.StateImageIndex = 0;
			listViewItem7.StateImageIndex = 0;
			this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6,
            listViewItem7});
			this.listView1.Location = new System.Drawing.Point(12, 19);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(211, 199);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.List;
			this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cancelBtn.Image = null;
			this.cancelBtn.Location = new System.Drawing.Point(80, 224);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(66, 22);
			this.cancelBtn.SkinPath = "Resources//GUISkins//Button";
			this.cancelBtn.TabIndex = 2;
			this.cancelBtn.Text = "Clear";
			this.cancelBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.cancelBtn.Click += new EventHandler(this.refreshButton_Click);
			// 
			// okBtn
			// 
			this.okBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.okBtn.Image = null;
			this.okBtn.Location = new System.Drawing.Point(12, 224);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(66, 22);
			this.okBtn.SkinPath = "Resources//GUISkins//Button";
			this.okBtn.TabIndex = 1;
			this.okBtn.Text = "Select All";
			this.okBtn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.okBtn.Click += new EventHandler((sender,e)=>{
				for (int i = 0; i < listView1.Items.Count; ++i)
				{
					listView1.Items[i].Checked = true;
				}			
				m_settingsChanged = true;
				});
			// 
			// IconGroupBox
			// 
			this.IconGroupBox.CaptionColor = System.Drawing.Color.Black;
			this.IconGroupBox.Controls.Add(this.horizontalTrackBar);
			this.IconGroupBox.Controls.Add(this.logoPictureBox);
			this.IconGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.IconGroupBox.Location = new System.Drawing.Point(0, 0);
			this.IconGroupBox.Name = "IconGroupBox";
			this.IconGroupBox.Size = new System.Drawing.Size(171, 204);
			this.IconGroupBox.TabIndex = 0;
			this.IconGroupBox.Text = "Icon Priority:";
			// 
			// horizontalTrackBar
			// 
			this.horizontalTrackBar.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.horizontalTrackBar.BaseColor = System.Drawing.Color.Empty;
            this.horizontalTrackBar.CustomValues = null;
            this.horizontalTrackBar.ImageList = null;
			this.horizontalTrackBar.LargeChange = 1;
			this.horizontalTrackBar.LineRulerThickness = ((byte)(1));
			this.horizontalTrackBar.Location = new System.Drawing.Point(15, 164);
			this.horizontalTrackBar.Maximum = 4;
			this.horizontalTrackBar.Minimum = 1;
			this.horizontalTrackBar.Name = "horizontalTrackBar";
			this.horizontalTrackBar.Pushed = false;
			this.horizontalTrackBar.RulersColor = System.Drawing.Color.DimGray;
			this.horizontalTrackBar.RulersType = Dranefen.GUI.TrackBarBase.RulerTypes.Lines;
			this.horizontalTrackBar.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
			this.horizontalTrackBar.Size = new System.Drawing.Size(139, 29);
			this.horizontalTrackBar.TabIndex = 1;
			this.horizontalTrackBar.Text = "horizontalTrackBar";
			this.horizontalTrackBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.horizontalTrackBar.Value = 1;
			this.horizontalTrackBar.ValuesFormat = "1#2#3#4";
			this.horizontalTrackBar.ValueChanged += new Dranefen.GUI.TrackBarBase.ValueChangedHandler((object sender,EventArgs e)=>
				{
					switch (horizontalTrackBar.Value)
					{
						case 1:
							logoPictureBox.Image = Resources.Logo;
							break;
						case 2:
							logoPictureBox.Image = Resources.PhotosDevice;
							break;
						case 3:
							logoPictureBox.Image = Resources.MusicDevice;
							break;
						case 4:
							logoPictureBox.Image = Resources.VideoDevice;
							break;
						default:
							break;
					}
					m_settingsChanged = true;
				});
			// 
			// logoPictureBox
			// 
			this.logoPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.logoPictureBox.Image = Resources.Logo;
			this.logoPictureBox.Location = new System.Drawing.Point(12, 19);
			this.logoPictureBox.Name = "logoPictureBox";
			this.logoPictureBox.PictureHorizontalAlignment = Dranefen.Thumbnails.HorizontalAlignmentTypes.Center;
			this.logoPictureBox.PictureVerticalAlignment = Dranefen.Thumbnails.VerticalAlignmentTypes.Center;
			this.logoPictureBox.PictureWrap = Dranefen.GUI.PictureBox.ImageFitTypes.NoResize;
			this.logoPictureBox.Pushed = false;
			this.logoPictureBox.SeparatorHeight = 10;
			this.logoPictureBox.Size = new System.Drawing.Size(144, 144);
			this.logoPictureBox.TabIndex = 0;
			this.logoPictureBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.logoPictureBox.TextBoxSize = new System.Drawing.Size(128, 13);
			// 
			// actionsGroupBox
			// 
			this.actionsGroupBox.CaptionColor = System.Drawing.Color.Black;
			this.actionsGroupBox.Controls.Add(this.label1);
			this.actionsGroupBox.Controls.Add(this.checkBox1);
			this.actionsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.actionsGroupBox.Location = new System.Drawing.Point(0, 204);
			this.actionsGroupBox.Name = "actionsGroupBox";
			this.actionsGroupBox.Size = new System.Drawing.Size(171, 54);
			this.actionsGroupBox.TabIndex = 1;
			this.actionsGroupBox.Text = "Add Actions:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(27, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(131, 30);
			this.label1.TabIndex = 1;
			this.label1.Text = "Shows additional data columns in File Manager Browser";
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox1.AutoSize = false;
			this.checkBox1.Checked = false;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.checkBox1.Location = new System.Drawing.Point(9, 22);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Pushed = false;
			this.checkBox1.Size = new System.Drawing.Size(21, 25);
			this.checkBox1.SkinPath = "Resources//GUISkins//CheckBox";
			this.checkBox1.TabIndex = 0;
			this.checkBox1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBox1.ThreeState = false;
			this.checkBox1.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.checkBox1_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.actionsGroupBox);
			this.panel1.Controls.Add(this.IconGroupBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(229, 42);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(171, 258);
			this.panel1.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(400, 42);
			this.label2.TabIndex = 5;
			this.label2.Text = "Select file types that you want to associate with ProductName. File icons and Act" +
    "ions will help you to quickly find the file to be imported to ProductName.";
			// 
			// FileAssociationsSettings
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.otherGroupBox);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.Name = "FileAssociationsSettings";
			this.Size = new System.Drawing.Size(400, 300);
			this.otherGroupBox.ResumeLayout(false);
			this.otherGroupBox.PerformLayout();
			this.IconGroupBox.ResumeLayout(false);
			this.IconGroupBox.PerformLayout();
			this.actionsGroupBox.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
