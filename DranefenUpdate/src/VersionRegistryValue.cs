using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Dranefen.Update
{
	/// <summary>
	/// Sorted and compared by name, hive, key and value together, so a changed value makes the
	/// entries differ.
	/// </summary>
	[Serializable()]
	public sealed class VersionRegistryValue : IRestorable, IVersionComparable, IComparable
	{
		public RegistryHive Hive;
		public string Key;
		public RegistryValueKind ValueKind;
		public string ValueName;
		public string Value;
		public bool DeleteKeyIfEmpty;
		private bool m_BackupCreated;
		private object m_BackupValue;
		private bool m_TriedLoading;
		private RegistryKey m_RegKey;
		
		public VersionRegistryValue()
		{
		}

		public VersionRegistryValue(RegistryHive hive, string key, string valueName, RegistryValueKind valueKind, string value)
		{
			// Store our data
			Hive = hive;
			Key = key;
			ValueName = valueName;
			ValueKind = valueKind;
			Value = value;
		}
		
		#region Properties

		/// <summary>
		/// Returns the combined key contents and the value name.
		/// </summary>
		[XmlIgnore()]
		public string FullKeyValueString
		{
			// Identifies the registry entry without its contents; used as the Id when matching
			// entries across versions.
			get { return string.Format(@"[{0}:\{1}]{2}", this.ValueName, this.Hive, this.Key); }
		}

		/// <summary>
		/// Returns the combined version including the value contents.
		/// </summary>
		[XmlIgnore()]
		public string FullValueString
		{
			get { return string.Format(@"[{0}:\{1}]{2}={3}", this.ValueName, this.Hive, this.Key, this.Value); }
		}
		
		#endregion

		#region IVersionComparable implementation

		public int CompareTo(object obj)
		{
			if(!(obj is VersionRegistryValue))
				throw new ArgumentException("Object is not a registry value.");
				
			return this.FullValueString.CompareTo(((VersionRegistryValue)obj).FullValueString);
		}

		public string Type
		{
			get { return "Registry value"; }
		}

		public string Id
		{
			get { return FullKeyValueString; }
		}

		public int CompareVersionTo(IVersionComparable versionObject)
		{
			if(!(versionObject is VersionRegistryValue))
				throw new ArgumentException("Object is not a registry value.");

			return this.FullValueString.CompareTo(((VersionRegistryValue)versionObject).FullValueString);
		}
		
		#endregion IVersionComparable implementation

		#region IRestorable implementation

		/// <summary>
		/// An Updated entry is the new version's, so the value it replaces is read here for Restore.
		/// </summary>
		void IRestorable.Backup(VersionObjectState state)
		{
			// Keep the value the update replaces
			m_BackupValue = this.Exists ? this.SubKey.GetValue(this.ValueName) : null;

			// Note that a backup was created
			m_BackupCreated = true;
		}

		/// <summary>
		/// Updated entries get back the value read by Backup, Deleted ones are written back from
		/// this object's data; any other state (or an Updated value that was missing) deletes the
		/// value.
		/// </summary>
		void IRestorable.Restore(VersionObjectState state)
		{
			// Is a backup created?
			if(m_BackupCreated)
			{
				// Depending on the state, perform an operation
				if(state==VersionObjectState.Updated && m_BackupValue!=null)
				{
					this.SubKey.SetValue(this.ValueName, m_BackupValue, this.ValueKind);
				}
				else if(state==VersionObjectState.Deleted)
				{
					SetValue();
				}
				else
					DeleteValue();
			}
		}

		void IRestorable.RemoveBackup(VersionObjectState state)
		{
			m_BackupCreated = false;
		}
		
		#endregion IRestorable implementation

		/// <summary>
		/// When the key is missing it is created and its handle cached, replacing the null one
		/// SubKey cached earlier.
		/// </summary>
		public void SetValue()
		{
			// Does the value exist?
			if(!this.Exists)
				this.SetKeyHandle(this.CreateSubKey(this.Hive, this.Key));
				
			// Store the value
			this.SubKey.SetValue(this.ValueName, this.Value, this.ValueKind);
		}

		#region Registry helper methods

		/// <summary>
		/// Opens with write access; returns null when the key is absent or the hive is not one of
		/// the listed ones.
		/// </summary>
		private RegistryKey OpenSubKey(RegistryHive hive, string key)
		{
			// Open the key with write access
			switch(hive)
			{
				case RegistryHive.ClassesRoot:
					return Registry.ClassesRoot.OpenSubKey(key, true);
				case RegistryHive.CurrentConfig:
					return Registry.CurrentConfig.OpenSubKey(key, true);
				case RegistryHive.CurrentUser:
					return Registry.CurrentUser.OpenSubKey(key, true);
				case RegistryHive.DynData:
					return Registry.DynData.OpenSubKey(key, true);
				case RegistryHive.LocalMachine:
					return Registry.LocalMachine.OpenSubKey(key, true);
				case RegistryHive.PerformanceData:
					return Registry.PerformanceData.OpenSubKey(key, true);
				case RegistryHive.Users:
					return Registry.Users.OpenSubKey(key, true);
				default:
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Creates any missing keys on the path and returns a writable handle.
		/// </summary>
		private RegistryKey CreateSubKey(RegistryHive hive, string key)
		{
			// Open the key with write access
			switch(hive)
			{
				case RegistryHive.ClassesRoot:
					return Registry.ClassesRoot.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.CurrentConfig:
					return Registry.CurrentConfig.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.CurrentUser:
					return Registry.CurrentUser.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.DynData:
					return Registry.DynData.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.LocalMachine:
					return Registry.LocalMachine.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.PerformanceData:
					return Registry.PerformanceData.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				case RegistryHive.Users:
					return Registry.Users.CreateSubKey(key, 
						RegistryKeyPermissionCheck.ReadWriteSubTree);
				default:
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Passing false means a missing key is not an error; a key with subkeys still cannot be
		/// removed this way.
		/// </summary>
		private void DeleteSubKey(RegistryHive hive, string key)
		{
			// Delete the key
			switch(hive)
			{
				case RegistryHive.ClassesRoot:
					Registry.ClassesRoot.DeleteSubKey(key, false);
					break;
				case RegistryHive.CurrentConfig:
					Registry.CurrentConfig.DeleteSubKey(key, false);
					break;
				case RegistryHive.CurrentUser:
					Registry.CurrentUser.DeleteSubKey(key, false);
					break;
				case RegistryHive.DynData:
					Registry.DynData.DeleteSubKey(key, false);
					break;
				case RegistryHive.LocalMachine:
					Registry.LocalMachine.DeleteSubKey(key, false);
					break;
				case RegistryHive.PerformanceData:
					Registry.PerformanceData.DeleteSubKey(key, false);
					break;
				case RegistryHive.Users:
					Registry.Users.DeleteSubKey(key, false);
					break;
			}
		}
		
		#endregion
		#region Additional actions


		/// <summary>
		/// The key is removed only when this flag is set and the key holds no values and no
		/// subkeys.
		/// </summary>
		public void DeleteValue()
		{
			// Does the value exist?
			if(this.Exists)
				this.SubKey.DeleteValue(this.ValueName);

			// Should we delete the key if it's empty?
			if(this.DeleteKeyIfEmpty && this.SubKey!=null)
				if(this.SubKey.ValueCount==0
					&& this.SubKey.SubKeyCount==0)
					this.DeleteSubKey(this.Hive, this.Key);
		}
		
		#endregion
		#region Properties

		/// <summary>
		/// Returns whether the value exists.
		/// </summary>
		public bool Exists
		{
			get
			{
				// Check if the parent key exists
				if(this.SubKey!=null)
				{
					// Does the value exist?
					if(this.SubKey.GetValue(this.ValueName)!=null)
						return true;
				}
				
				// Note that it doesn't exist
				return false;
			}
		}

		/// <summary>
		/// Returns the key as a regkey object.
		/// </summary>
		internal RegistryKey SubKey
		{
			// The open is attempted once; a null result is cached too, so a key created elsewhere
			// later is not seen.
			get
			{
				if(!this.m_TriedLoading)
				{
					// Attempt the load the key
					this.m_RegKey = this.OpenSubKey(this.Hive, this.Key);
					
					// Note that we tried loading it
					this.m_TriedLoading = true;
				}
				
				// Return the key
				return this.m_RegKey;
			}
		}

		/// <summary>
		/// Replaces the cached handle without closing the previous one.
		/// </summary>
		internal void SetKeyHandle(RegistryKey key)
		{
			this.m_RegKey = key;
		}
		#endregion		

	}
}
