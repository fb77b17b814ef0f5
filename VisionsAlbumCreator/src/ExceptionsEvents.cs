// packs callback target, its name, page, page size and arguments
sealed class PendingCall
{
	private readonly CallTarget target;
	private readonly object[] arguments;
	private readonly long page;
	private readonly long pageSize;
	private readonly string name;



	/// <summary>
	/// Arguments are stored by reference, so the array is shared with the caller.
	/// </summary>
	public PendingCall(CallTarget target, string name, long page, long pageSize, object[] arguments)
	{
		this.name = name;
		this.target = target;
		this.arguments = arguments;
		this.page = page;
		this.pageSize = pageSize;
	}


	public object[] GetArguments()
	{
		return arguments;
	}

	public CallTarget GetTarget()
	{
		return target;
	}

	public long GetPageSize()
	{
		return pageSize;
	}

	public long GetPage()
	{
		return page;
	}

	public string GetName()
	{
		return name;
	}
}


// holds two or three related strings
public sealed class LabelPair
{
	private string photoId;
	private string file;
	private string title;
	private string description;

	/// <summary>
	/// With this constructor, title and description stay null.
	/// </summary>
	public LabelPair(string file, string photoId)
	{
		this.file = file;
		this.photoId = photoId;
	}
	/// <summary>
	/// With this constructor, photoId stays null. Only the getter matching the constructor used
	/// returns a value.
	/// </summary>
	public LabelPair(string file, string title, string description)
	{
		this.file = file;
		this.title = title;
		this.description = description;
	}


	public string GetDescription()
	{
		return description;
	}

	public string GetTitle()
	{
		return title;
	}

	public string GetPhotoId()
	{
		return photoId;
	}

	public string GetFile()
	{
		return file;
	}
}
