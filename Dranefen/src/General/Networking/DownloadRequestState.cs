namespace Dranefen.General.Networking
    {
    #region NameSpaces

    using System.IO;
    using System.Net;

    #endregion

    /// <summary>
    /// State of one download, handed between the asynchronous callbacks of <see cref="StreamDownloader"/>.
    /// </summary>
    internal sealed class DownloadRequestState
        {
        internal HttpWebRequest req;

        internal HttpWebResponse Response;

        internal Stream StreamResponse;

        internal byte[] BufferRead = new byte[16384];

        internal int Retries;

        internal Stream Stream = new MemoryStream();

        internal bool downloadAborted;
        }
    }
