/// <summary>
/// Which pages the output size applies to.
/// </summary>
public enum SurfaceSelection
{
	Single,
	None,
	Multiple
}
