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
	private string second;
	private string first;
	private string middle;
	private string third;

	/// <summary>
	/// With this constructor, middle and third stay null.
	/// </summary>
	public LabelPair(string first, string second)
	{
		this.first = first;
		this.second = second;
	}
	/// <summary>
	/// With this constructor, second stays null. Only the getter matching the constructor used
	/// returns a value.
	/// </summary>
	public LabelPair(string first, string middle, string third)
	{
		this.first = first;
		this.middle = middle;
		this.third = third;
	}


	public string GetThird()
	{
		return third;
	}

	public string GetMiddle()
	{
		return middle;
	}

	public string GetSecond()
	{
		return second;
	}

	public string GetFirst()
	{
		return first;
	}
}
