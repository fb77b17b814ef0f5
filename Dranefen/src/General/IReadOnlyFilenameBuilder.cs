namespace Dranefen.General
    {
    #region NameSpaces


    #endregion

    /// <summary>
    /// Read-only view of a file name split into directory, title and extension.
    /// </summary>
    public interface IReadonlyFilenameBuilder
        {
        /// <summary>
        /// Gets the file name (without extension).
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the extension of the file name.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// Gets the ShortName (namely, file name + extension).
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Gets the directory path.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets the full path of the file name (namely, Path + ShortName).
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Overriden. Gets the full path of the file (same as FullName).
        /// </summary>
        /// <returns>The full path of the file (same as FullName).</returns>
        string ToString();
        }
    }
