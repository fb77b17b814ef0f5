namespace Dranefen.General
    {
    #region NameSpaces


    #endregion

    /// <summary>
    /// Variant where title, extension and short name can be set, while the directory stays
    /// read-only.
    /// </summary>
    public interface IShortFilenameBuilder
        {
        /// <summary>
        /// Gets or sets the file name (without extension).
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the extension of the file name.
        /// </summary>
        string Extension { get; set; }

        /// <summary>
        /// Gets or sets the ShortName (namely, file name + extension).
        /// </summary>
        string ShortName { get; set; }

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
