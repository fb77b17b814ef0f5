/// <summary>
/// How a label fits text that is wider than itself.
/// </summary>
public enum AutoSizeMode2
{
	Ellipsis,
	NoWrap,
	Wrap
}
