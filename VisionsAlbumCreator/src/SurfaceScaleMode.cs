/// <summary>
/// The output size chosen for the pages.
/// </summary>
public enum SurfaceScaleMode
{
	SinglePageSize,
	PrinterSize,
	WebSize,
	Custom
}
