/*
 * Keeps the application's cache, storage-folder and account settings in the inherited parameter
 * store, and keeps connector objects and the shared cache manager in step with them. LoadDefaults
 * registers a default for every parameter and then pushes the cache sizes into the static cache
 * manager. OnConfigurationLoaded rebuilds the account list from four parallel string arrays, and
 * SaveAccounts writes that list back into the same four parameters. Connectors made by
 * CreateAndRegisterConnector are tracked in a list, so that each setter whose value really changed
 * can copy the new account and cache settings onto all of them. CreateConnector builds a connector
 * without adding it to that list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Dranefen.FlickrServices;
using Dranefen.General;
using Dranefen.GUI;

sealed public class FlickrConfiguration : Configuration {
	#region Fields

	/// <summary>
	/// Lazily created default connector, built on the first GetDefaultConnector call and then
	/// reused.
	/// </summary>
	private FlickrConnector _FlickrConnector = null;
	/// <summary>
	/// Accounts rebuilt from the stored parameters on every configuration load; SaveAccounts
	/// persists it again.
	/// </summary>
	private TargetProviderList _AccounsManager = new TargetProviderList();
	/// <summary>
	/// Connectors that FlickrConnectorParameterChanged updates; a connector stays here until
	/// RemoveConnector is called with it.
	/// </summary>
	private List<FlickrConnector> _FlickrConnectors = new List<FlickrConnector>();

	#endregion


	#region Constructors

	public FlickrConfiguration() : base(StringTable.GetString(-1677523410)) {
	}

	#endregion


	#region Functions

	public override void LoadDefaults() {
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523400), Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523429), bool.FalseString);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523485), bool.TrueString);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523511), new TimeSpan(1, 0, 0).ToString());
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523542), new TimeSpan(90, 0, 0, 0).ToString());
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523574), StringTable.GetString(-1677523564));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523589), StringTable.GetString(-1677523643));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523626), StringTable.GetString(-1677523701));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523712), bool.FalseString);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523738), bool.TrueString);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523749), string.Empty);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523783), TargetProvider.Flickr.ToString());
		// The four account arrays default to null, and OnConfigurationLoaded then loads no
		// accounts.
		string[] array = null;
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523816), array);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523846), array);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523877), array);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523935), array);
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523955), StringTable.GetString(-1677523989));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677523996), StringTable.GetString(-1677524032));
		Parameters.SetDefaultParameter(StringTable.GetString(-1677524001), StringTable.GetString(-1677524035));
		// The getters parse the stored strings, so the cache manager receives the current values
		// of these three size settings.
		FlickrConnector.CacheManager.SetCacheBufferSize(GetCacheBufferSize());
		FlickrConnector.CacheManager.SetCacheFolderSize(GetCacheFolderSize());
		FlickrConnector.CacheManager.SetMinimumCacheItemSize(GetMinimumCacheItemSize());
	}

	protected override void OnConfigurationLoaded(object sender, EventArgs e) {
		base.OnConfigurationLoaded(sender, e);

		string[] names = Parameters.GetParameterValues(StringTable.GetString(-1677523846));
		string[] secrets = Parameters.GetParameterValues(StringTable.GetString(-1677523877));
		string[] tokens = Parameters.GetParameterValues(StringTable.GetString(-1677523935));
		string[] targetProviders = Parameters.GetParameterValues(StringTable.GetString(-1677523816));
		// The list is cleared first so that a repeated load replaces the accounts instead of
		// adding duplicates.
		_AccounsManager.ClearAll();
		// Accounts are added only when all three arrays exist and have equal lengths; otherwise
		// the list stays empty, so ValidateAccounts reports no accounts.
		if (names != null && secrets != null && tokens != null && names.Length == secrets.Length && secrets.Length == tokens.Length) {
			for (int i = 0, k = names.Length; i < k; i++) {
				TargetProvider tp = TargetProvider.Flickr;
				// Without a stored provider array, every account is treated as a Flickr account.
				if (targetProviders != null) {
					tp = (TargetProvider) Enum.Parse(typeof(TargetProvider), targetProviders[i]);
				}
				// SaveAccounts writes Id, Key and DisplayName into these three parameters in the
				// same order, so index i of each array belongs to the same account.
				_AccounsManager.AddProvider(tp, names[i], secrets[i], tokens[i]);
			}
		}
	}

	public bool GetCacheText() {
		return bool.Parse(Parameters.GetParameter(StringTable.GetString(-1677523429)));
	}

	public void SetCacheText(bool value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523429), value.ToString());
		if (changed) {
			FlickrConnectorParameterChanged();
		}
	}

	public bool GetCacheImages() {
		return bool.Parse(Parameters.GetParameter(StringTable.GetString(-1677523485)));
	}

	public void SetCacheImages(bool value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523485), value.ToString());
		if (changed) {
			FlickrConnectorParameterChanged();
		}
	}

	/// <summary>
	/// Returns the stored account name only when it names an entry in the account list; a missing,
	/// empty or unknown name gives null.
	/// </summary>
	public string GetToken() {
		string accountName = Parameters.GetParameter(StringTable.GetString(-1677523749));
		if (!string.IsNullOrEmpty(accountName) && GetAccounts().ContainsKey(accountName)) {
			return accountName;
		}
		return null;
	}

	public void SetToken(string value) {
		// The old value is read before it is overwritten so that the raised change event can
		// report both values.
		string oldValue = Parameters.GetParameter(StringTable.GetString(-1677523749));
		
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523749), value, true);
		// Only a real change updates the connectors, raises the event and saves the configuration;
		// writing the same value again does nothing.
		if (changed) {
			FlickrConnectorParameterChanged();
			Parameters.RaiseParameterChangedEvent(StringTable.GetString(-1677523749), oldValue, value);
			SaveConfiguration();
		}
	}
	
	public TargetProviderList GetAccounts() {
		return _AccounsManager;
	}

	public long GetMinimumCacheItemSize() {
		return long.Parse(Parameters.GetParameter(StringTable.GetString(-1677523626)), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The size setters skip the registered connectors and pass the new value straight to the
	/// shared static cache manager.
	/// </summary>
	public void SetMinimumCacheItemSize(long value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523626), value.ToString(CultureInfo.InvariantCulture));
		if (changed) {
			FlickrConnector.CacheManager.SetMinimumCacheItemSize(value);
		}
	}

	public TimeSpan GetCacheTextTimeout() {
		return TimeSpan.Parse(Parameters.GetParameter(StringTable.GetString(-1677523511)));
	}

	/// <summary>
	/// The timeout is stored with TimeSpan.ToString, the format that GetCacheTextTimeout parses
	/// back; one hour by default.
	/// </summary>
	public void SetCacheTextTimeout(TimeSpan value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523511), value.ToString());
		if (changed) {
			FlickrConnectorParameterChanged();
		}
	}

	public TimeSpan GetCacheImagesTimeout() {
		// Defaults to ninety days.
		return TimeSpan.Parse(Parameters.GetParameter(StringTable.GetString(-1677523542)));
	}

	public void SetCacheImagesTimeout(TimeSpan value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523542), value.ToString());
		if (changed) {
			FlickrConnectorParameterChanged();
		}
	}

	public long GetCacheFolderSize() {
		return long.Parse(Parameters.GetParameter(StringTable.GetString(-1677523574)), CultureInfo.InvariantCulture);
	}

	public void SetCacheFolderSize(long value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523574), value.ToString(CultureInfo.InvariantCulture));
		if (changed) {
			FlickrConnector.CacheManager.SetCacheFolderSize(value);
		}
	}

	public long GetCacheBufferSize() {
		return long.Parse(Parameters.GetParameter(StringTable.GetString(-1677523589)));
	}

	public void SetCacheBufferSize(long value) {
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523589), value.ToString(CultureInfo.InvariantCulture));
		if (changed) {
			FlickrConnector.CacheManager.SetCacheBufferSize(value);
		}
	}

	public long GetRetryCount() {
		return long.Parse(Parameters.GetParameter(StringTable.GetString(-1677523996)), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Retry count, page size and storage folder are only stored; changing them does not update any
	/// existing connector.
	/// </summary>
	public void SetRetryCount(long value) {
		Parameters.SetParameter(StringTable.GetString(-1677523996), value.ToString(CultureInfo.InvariantCulture));
	}

	public long GetPageSize() {
		return long.Parse(Parameters.GetParameter(StringTable.GetString(-1677523955)), CultureInfo.InvariantCulture);
	}

	public string GetStorageFolder() {
		return Parameters.GetParameter(StringTable.GetString(-1677523400));
	}

	public void SetStorageFolder(string value) {
		Parameters.SetParameter(StringTable.GetString(-1677523400), value);
	}

	public FlickrConnector GetDefaultConnector() {
		// The first call builds and registers the connector, so it also receives later setting
		// changes; every later call returns that same instance.
		if (_FlickrConnector == null) {
			_FlickrConnector = CreateAndRegisterConnector();
		}
		return _FlickrConnector;
	}

	
	/// <summary>
	/// Builds a connector with an empty account name and adds it nowhere, so it gets neither the
	/// cache settings nor later updates.
	/// </summary>
	public FlickrConnector CreateConnector(TargetProvider targetProvider) {
		FlickrConnector conn = new FlickrConnector(targetProvider, StringTable.GetString(-1677524043), StringTable.GetString(-1677524114), string.Empty);
		return conn;
	}

	public FlickrConnector CreateAndRegisterConnector() {
		// May be null when no valid account is stored; that value is passed on both as the
		// provider lookup key and as the account.
		string defaultAccount = GetToken();

		FlickrConnector conn = new FlickrConnector(_AccounsManager.GetProviderByKey(defaultAccount), StringTable.GetString(-1677524043), StringTable.GetString(-1677524114), defaultAccount);
		conn.CacheText = GetCacheText();
		conn.CacheImages = GetCacheImages();
		conn.CacheTextTimeout = GetCacheTextTimeout();
		conn.CacheImagesTimeout = GetCacheImagesTimeout();
		// Registration is what lets FlickrConnectorParameterChanged push later changes to this
		// connector.
		_FlickrConnectors.Add(conn);
		
		return conn;
	}

	public bool RemoveConnector(FlickrConnector flickrConnector) {
		// Returns false when the connector was never registered; once removed, a connector keeps
		// its current settings but gets no more updates.
		return _FlickrConnectors.Remove(flickrConnector);
	}

	private void FlickrConnectorParameterChanged() {
		// All settings are read once before the loop, so every connector receives the same values.
		string defaultAccount = GetToken();
		bool cacheText = GetCacheText();
		bool cacheImages = GetCacheImages();
		TimeSpan cacheTextTimeout = GetCacheTextTimeout();
		TimeSpan cacheImagesTimeout = GetCacheImagesTimeout();

		foreach (FlickrConnector conn in _FlickrConnectors) {
			conn.SetToken(_AccounsManager.GetProviderByKey(defaultAccount), defaultAccount);
			conn.CacheText = cacheText;
			conn.CacheImages = cacheImages;
			conn.CacheTextTimeout = cacheTextTimeout;
			conn.CacheImagesTimeout = cacheImagesTimeout;
		}
	}

	public bool ValidateAccounts(bool showMessageBox) {
		// A null or empty account list counts as invalid, and the warning appears only when the
		// caller asks for it.
		if (_AccounsManager == null || _AccounsManager.Count == 0) {
			if (showMessageBox) {
				MsgBox.Show(StringTable.GetString(-1677524105), StringTable.GetString(-1677524252), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return false;
		}
		return true;
	}

	public void SaveAccounts() {
		// Builds four parallel arrays indexed like the account list; an empty list stores four
		// empty arrays.
		string[] names = new string[_AccounsManager.Count];
		string[] apiKeys = new string[_AccounsManager.Count];
		string[] sharedSecrets = new string[_AccounsManager.Count];
		string[] targetProviders = new string[_AccounsManager.Count];
		int i;
		for (i = 0; i < _AccounsManager.Count; i++) {
			names[i] = _AccounsManager[i].Id;
			apiKeys[i] = _AccounsManager[i].Key;
			sharedSecrets[i] = _AccounsManager[i].DisplayName;
			targetProviders[i] = _AccounsManager[i].Target.ToString();
		}
		// The old names are captured before writing, for the change event below.
		string[] oldValues = Parameters.GetParameterValues(StringTable.GetString(-1677523846));
		bool changed = Parameters.SetParameter(StringTable.GetString(-1677523846), names, true);
		Parameters.SetParameter(StringTable.GetString(-1677523877), apiKeys, true);
		Parameters.SetParameter(StringTable.GetString(-1677523935), sharedSecrets, true);
		Parameters.SetParameter(StringTable.GetString(-1677523816), targetProviders, true);
		// The event depends only on whether the names changed; a change limited to keys, display
		// names or providers raises no event.
		if (changed) {
			Parameters.RaiseParameterChangedEvent(StringTable.GetString(-1677523846), oldValues, names);
		}
	}

	public override ConfigurationPanel ConfigurationPanel {
		get {
			// Each read of the property creates a new panel bound to this configuration.
			return new CachePanel(this);
		}
	}
	#endregion
}
