namespace Dranefen.General
    {
    /// <summary>
    /// Data of a drive change.
    /// </summary>
    public class DriveDetectorEventArgs : System.EventArgs
        {
        }
    }
