namespace Dranefen.Update
{
    /// <summary>
    /// Names of the files the updater leaves beside the application.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Extension (without the dot) of the files that hold pending actions.
        /// </summary>
        public const string PendingActionFileExtension = "pending";
    }
}
