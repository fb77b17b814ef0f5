namespace Dranefen.Update
{
    /// <summary>
    /// Names of the lists the update server holds for each product.
    /// </summary>
    public static class UpdateConstants
    {
        /// <summary>
        /// The list of the latest versions (&lt;LatestUpdates&gt;), oldest first.
        /// </summary>
        public const string REQUEST_FILE = "LatestUpdates.xml";

        /// <summary>
        /// The list of all versions.
        /// </summary>
        public const string ALL_REQUEST_FILE = "AllUpdates.xml";
    }
}
