namespace Dranefen.Update
{
    /// <summary>
    /// Command-line switches handled by <see cref="UpdateUtils.HandleCmdLineArgument"/>.
    /// </summary>
    public static class CmdLineArguments
    {
        /// <summary>
        /// Runs the update wizard alone.
        /// </summary>
        public const string UPDATE = "-update";
    }
}
