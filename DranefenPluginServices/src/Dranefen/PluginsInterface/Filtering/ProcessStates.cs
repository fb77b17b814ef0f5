namespace Dranefen.PluginsInterface.Filtering
{
    /// <summary>
    /// The state of a filter, artwork or auto designer process.
    /// </summary>
    public enum ProcessStates
    {
        Idle,
        Running,
        Aborting
    }
}
