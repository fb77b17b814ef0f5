namespace Dranefen.General
    {
    /// <summary>
    /// Data of the host's ActivePanelChanged event.
    /// </summary>
    public class ApplicationPanelEventArgs : System.EventArgs
        {
        }
    }
