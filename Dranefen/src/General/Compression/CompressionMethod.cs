namespace Dranefen.General.Compression
    {
    #region NameSpaces


    using Dranefen.Cultures;
    using Dranefen.General;
    using Dranefen.Imaging;

    #endregion

    /// <summary>
    /// An enumeration representing the method used for compression.
    /// </summary>
    public enum CompressionMethod { NotDefined, GZip, Deflate }
    }
