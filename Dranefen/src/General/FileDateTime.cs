/*
 * Groups a file's created, modified and accessed times as three plain public fields.
 */
namespace Dranefen.General
    {
    #region NameSpaces

    using System;

    using Dranefen.General;

    #endregion

    public class FileDateTime
        {
        public DateTime Created;
        public DateTime LastModified;
        public DateTime LastAccessed;
        }
    }
