using Dranefen.FlickrServices;

/// <summary>
/// The services the windows of the application share: the online accounts configuration and the
/// connector made from it, created on first use.
/// </summary>
internal sealed class AppServices {
	private static AppServices _instance;
	private static FlickrConfiguration _synchronizerConfiguration;

	private AppServices() {
	}

	/// <summary>
	/// Gets the single instance
	/// </summary>
	public static AppServices Instance {
		get {
			if (_instance == null) {
				_instance = new AppServices();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Gets the online accounts configuration, loaded on first use
	/// </summary>
	public static FlickrConfiguration SynchronizerConfiguration {
		get {
			if (_synchronizerConfiguration == null) {
				_synchronizerConfiguration = new FlickrConfiguration();
			}
			return _synchronizerConfiguration;
		}
	}

	/// <summary>
	/// Gets the text of a resource; the resource texts are not part of the project, so each text
	/// is its resource name.
	/// </summary>
	/// <param name="name">The name of the resource</param>
	public static string GetString(string name) {
		return name;
	}

	/// <summary>
	/// Creates the dialog that sends the given files to the account
	/// </summary>
	/// <param name="items">The files to send</param>
	/// <param name="connector">The connector to use, or null for the default one</param>
	public static DownloadDialog CreateDownloadDialog(LabelPair[] items, FlickrConnector connector) {
		return new DownloadDialog(connector ?? Instance.GetFlickrConnector(), items);
	}

	/// <summary>
	/// Gets the connector of the default account
	/// </summary>
	public FlickrConnector GetFlickrConnector() {
		return SynchronizerConfiguration.GetDefaultConnector();
	}
}
