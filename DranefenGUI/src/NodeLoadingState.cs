namespace Dranefen.GUI
{
    /// <summary>
    /// If you implement multi-node loading you can use this enum to specify the loading state for the node (basicaly information such as folder/file, name, path... and a child count).
    /// </summary>
    public enum NodeLoadingState
    {
        /// <summary>
        /// Actually, no information was been loaded.
        /// </summary>
        Unloaded,

        /// <summary>
        /// Basic meta and structure information have been loaded -- no children loaded yet.
        /// </summary>
        MetaOnly,

        /// <summary>
        /// Closest children have been loaded
        /// </summary>
        ClosestChildrenLoaded,

        /// <summary>
        /// The loading children have started.
        /// </summary>
        StartedLoadingChildren,

        /// <summary>
        /// All basic children have been loaded.
        /// </summary>
        Full
    }
}
