namespace Dranefen.General
    {
    /// <summary>
    /// Data of a panel's file event.
    /// </summary>
    public class FileEventArgs : System.EventArgs
        {
        }
    }
