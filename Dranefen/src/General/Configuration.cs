using System;
using System.IO;
using System.Security;
using System.Threading;
using System.Xml.Serialization;

namespace Dranefen.General
{
	/// <summary>
	/// Holds one named settings file under the per-user root, with a copy of the last loaded or
	/// saved parameters kept in memory for undo.
	/// </summary>
	public class Configuration
	{
		public event EventHandler<ParameterChangedEventArgs> ParameterChanged;
		public event EventHandler ConfigurationSaved;
		public event EventHandler ConfigurationLoaded;
		public event EventHandler SavingConfiguration;
		public event EventHandler LoadingConfiguration;
		public event EventHandler ChangesUndone;

		protected virtual void OnConfigurationSaved(object sender, EventArgs e)
		{
			if (ConfigurationSaved != null)
			{
				ConfigurationSaved(sender, e);
			}
		}

		protected virtual void OnConfigurationLoaded(object sender, EventArgs e)
		{
			if (ConfigurationLoaded != null)
			{
				ConfigurationLoaded(sender, e);
			}
		}

		protected virtual void OnSavingConfiguration(object sender, EventArgs e)
		{
			if (SavingConfiguration != null)
			{
				SavingConfiguration(sender, e);
			}
		}

		protected virtual void OnLoadingConfiguration(object sender, EventArgs e)
		{
			if (LoadingConfiguration != null)
			{
				LoadingConfiguration(sender, e);
			}
		}

		protected virtual void OnParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			if (ParameterChanged != null)
			{
				ParameterChanged(sender, e);
			}
		}

		protected virtual void OnChangesUndone(object sender, EventArgs e)
		{
			if (ChangesUndone != null)
			{
				ChangesUndone(sender, e);
			}
		}

		/// <summary>
		/// The key comes from a fixed phrase, so every instance and every run uses the same key and
		/// can read files written by the others.
		/// </summary>
		private readonly static System.Security.SecureString ENCRYPTION_CODE = Cryptography.StringToSecureString("Encrypted Settings File For: Advanced Shadow Resize");
		private static string ms_RootPath = GetRootPath();

		private Parameters m_Parameters;
		private Parameters m_PreviousState;
		private bool m_IsEncrypted;
		private bool m_AutoSave = true;
		private string m_ConfigurationName;
		private Mutex m_Mutex;
		private int m_RetryCount;

		/// <summary>
		/// A configuration named after its class.
		/// </summary>
		public Configuration()
			: this(null, false, true, false)
		{
			m_ConfigurationName = GetType().Name;
			LoadConfiguration();
		}

		public Configuration(string configurationName)
			: this(configurationName, true, true, false)
		{
		}

		public Configuration(string configurationName, bool tryLoading, bool autoSave, bool encrypt)
		{
			m_Parameters = new Parameters(this);
			m_Parameters.ParameterChanged += new EventHandler<ParameterChangedEventArgs>(Parameters_ParameterChanged);
			m_ConfigurationName = configurationName;
			m_AutoSave = autoSave;
            m_IsEncrypted = encrypt;

			// The mutex name is random for each instance, so two instances never share a lock; it
			// only orders load and save calls on this object.
			string randomName = ValueGenerator.GenerateRandomString(32);
			m_Mutex = new Mutex(false, String.Format(@"Global\{0}", randomName));

			if (tryLoading)
			{
				LoadConfiguration();
			}
		}

		private static string GetRootPath()
		{
			return Path.Combine(Globals.CustomRoamingAppData, ".Config");
		}

		/// <summary>
		/// Runs on the finalizer thread, so an unsaved change is written only if the object is
		/// collected and finalized.
		/// </summary>
		~Configuration()
		{
			// Save configuration
			if (m_AutoSave)
			{
				if (SettingsChanged)
				{
					SaveConfiguration();
				}
			}
		}

		private void Parameters_ParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			OnParameterChanged(sender, e);
		}

        /// <summary>
        /// Loads a configuration file into memory.
        /// </summary>
		public void LoadConfiguration()
		{
			bool retry = false;

			OnLoadingConfiguration(this, EventArgs.Empty);

			// Get file path
			string path = GetFilePath();

			// Nulled first so that any failure below, including a missing file, ends in a new
			// default parameter set.
			m_Parameters = null;

			XmlSerializer serializer = null;
			Stream stream = null;
            try
            {
                m_Mutex.WaitOne();

                serializer = new XmlSerializer(typeof(Parameters));
				FileInfo configurationFile = new FileInfo(path);

				if (configurationFile.Exists)
				{
					if (m_IsEncrypted)
						stream = Cryptography.DecryptFile(path, ENCRYPTION_CODE);
					else
						stream = configurationFile.OpenRead();

					m_Parameters = serializer.Deserialize(stream) as Parameters;

					// Deserialization does not know the owning configuration, so the link must be
					// restored before change tracking is used.
					m_Parameters.Internal_SetParent(this);
					// Setting the properties during deserialization marks them as changed; this
					// clears that so the loaded state counts as saved.
					m_Parameters.SettingsChanged = false;
				}
			}
			catch (AbandonedMutexException amx)
			{
                if (amx.Mutex != null)
                    amx.Mutex.ReleaseMutex();
                if (m_Mutex != null)
			        m_Mutex.ReleaseMutex();

				// The retry count is never reset, so after four abandoned-mutex retries across the
				// object's lifetime every later one rethrows.
				m_RetryCount++;

				if (m_RetryCount > 3)
					throw;

				retry = true;
			}
            catch
            {
                m_Parameters = null;
            }
			finally
			{
				if (stream != null)
					stream.Dispose();

				// On retry the mutex was already released in the catch, and releasing it again
				// would throw.
				if (!retry)
					m_Mutex.ReleaseMutex();
			}

			if (!retry)
			{
				if (m_Parameters == null)
				{
					m_Parameters = new Parameters(this);
					LoadDefaults();
				}
				else
				{
					// Defaults also run after a successful load, so settings added since the file
					// was written still receive a value.
					LoadDefaults();
				}

				// Undo returns to this snapshot, so it must be taken after defaults are applied.
				SaveCurrentState();

				// The handler is attached only once loading is done, so changes made while
				// defaults are applied raise no ParameterChanged event.
				m_Parameters.ParameterChanged += new EventHandler<ParameterChangedEventArgs>(Parameters_ParameterChanged);

				OnConfigurationLoaded(this, EventArgs.Empty);
			}
            else
            {
                LoadConfiguration();
            }
		}

        /// <summary>
        /// Saves a configuration to the proper XML file on disk.
        /// </summary>
		public bool SaveConfiguration()
		{
			bool retry = false;

			OnSavingConfiguration(this, EventArgs.Empty);
          
			string path = GetFilePath();

			// A missing file forces a write even with no changes, so a default file is created on
			// first save.
			if (m_Parameters.SettingsChanged | !File.Exists(path))
			{
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");

				MemoryStream buffer = null;
				XmlSerializer serializer = null;
				try
				{
					m_Mutex.WaitOne();

					serializer = new XmlSerializer(typeof(Parameters));
					buffer = new MemoryStream();
					// The data is serialized to memory first, so a serialization error throws
					// before the existing file is truncated.
					serializer.Serialize(buffer, m_Parameters, ns);

					if (m_IsEncrypted)
					{
						buffer.Position = 0;

						Cryptography.EncryptStream(buffer, path, ENCRYPTION_CODE);
					}
					else
					{
						FileStream fs = null;

						try
						{
							fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

							buffer.WriteTo(fs);
						}
						finally
						{
							if (fs != null)
								fs.Close();
						}
					}

					m_Parameters.SettingsChanged = false;

					OnConfigurationSaved(this, EventArgs.Empty);

					return true;
				}
				catch (AbandonedMutexException amx)
				{
	                if (amx.Mutex != null)
	                    amx.Mutex.ReleaseMutex();
                    if (m_Mutex != null)
						m_Mutex.ReleaseMutex();

					m_RetryCount++;

					if (m_RetryCount > 3)
						throw;

					retry = true;
				}
				finally
				{
					if (buffer != null)
						buffer.Close();

					if (!retry)
					{
						m_Mutex.ReleaseMutex();
					}
				}

				// Returns true only if a retried save succeeds; an unchanged, existing file
				// returns false.
				return (retry && SaveConfiguration());
			}
			else
				return false;
		}

		/// <summary>
		/// This method should be utilized to load default settings.
		/// </summary>
		/// <remarks>
		/// This method is called after the settings have been loaded to 
		/// allow new settings to have a default state in case the loaded 
		/// configuration is older than the new configuration.
		/// </remarks>
		public virtual void LoadDefaults()
		{
			// Purposefully empty
		}

		/// <summary>
		/// Retrieves the configuration panel.
		/// </summary>
		public virtual General.ConfigurationPanel ConfigurationPanel
		{
			// The base class has no panel; derived configurations return their own.
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Retrieves a <see cref="Configuration.Parameters" /> object.
		/// </summary>
		protected Parameters Parameters
		{
			get
			{
				return m_Parameters;
			}
		}

		/// <summary>
		/// Retrieves the absolute path of the configuration file.
		/// </summary>
		private string GetFilePath()
		{
			// Builds a path such as <root>\.Config\Main.cfg for the name "Main", creating the
			// folder when it is missing.
			string path = Path.Combine(ms_RootPath, m_ConfigurationName + ".cfg");
			string pathOnly = Path.GetDirectoryName(path);

			if (!Directory.Exists(pathOnly))
				Directory.CreateDirectory(pathOnly);

			return path;
		}

		/// <summary>
		/// Gets a value indicating whether any settings have been changed since the last save operation.
		/// </summary>
		public bool SettingsChanged
		{
			get
			{
				if (Parameters != null)
					return Parameters.SettingsChanged;
				else
					return false;
			}
		}

		/// <summary>
		/// Persists the state of the given parameters to volatile memory.
		/// </summary>
		public virtual void SaveCurrentState()
		{
			// Set the previous save state as the current state
			m_PreviousState = m_Parameters.Clone();
		}

		/// <summary>
		/// Undoes the current changes in the configuration to the state of the previous save.
		/// </summary>
		public virtual void UndoChanges()
		{
			// Undo does nothing unless there are unsaved changes, so it raises no ChangesUndone
			// event in that case.
			if (SettingsChanged)
			{
				if (m_PreviousState == null)
					throw new Exception("There is no previously saved state to undo changes to.");

				// Copies the snapshot into the live object rather than replacing it, so handlers
				// attached to the parameters stay in place.
				m_Parameters.SetAs(m_PreviousState);
				OnChangesUndone(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Retrieves the per-user absolute path of the configuration file for this application.
		/// </summary>
		public string ConfigurationPath
		{
			get
			{
				return Path.GetDirectoryName(GetFilePath());
			}
		}

		/// <summary>
		/// Retrieves the absolute path of the root configuration directory for this application.
		/// </summary>
		public static string RootConfigurationPath
		{
			get
			{
				return ms_RootPath;
			}
		}
	}
}
