using Dranefen.FlickrServices;

/// <summary>
/// One saved online account: the provider it belongs to, its id, the key it is found by and the
/// name shown for it.
/// </summary>
public sealed class AccountRecord {
	private readonly TargetProvider _target;
	private readonly string _id;
	private readonly string _key;
	private readonly string _displayName;

	/// <summary>
	/// Creates a record
	/// </summary>
	/// <param name="target">The target provider of the record</param>
	/// <param name="id">The id of the record</param>
	/// <param name="key">The key of the record</param>
	/// <param name="displayName">The displayed value of the record</param>
	public AccountRecord(TargetProvider target, string id, string key, string displayName) {
		_target = target;
		_id = id;
		_key = key;
		_displayName = displayName;
	}

	/// <summary>
	/// Gets the target provider of the record
	/// </summary>
	public TargetProvider Target {
		get { return _target; }
	}

	/// <summary>
	/// Gets the id of the record
	/// </summary>
	public string Id {
		get { return _id; }
	}

	/// <summary>
	/// Gets the key of the record
	/// </summary>
	public string Key {
		get { return _key; }
	}

	/// <summary>
	/// Gets the displayed value of the record
	/// </summary>
	public string DisplayName {
		get { return _displayName; }
	}
}
