namespace Dranefen.General
	{
	/// <summary>
	/// Represents the method that will handle a drive change.
	/// </summary>
	public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);
	}
