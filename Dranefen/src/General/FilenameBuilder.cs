/*
 * Splits a full path once, in the constructor, into directory, name without extension and
 * extension. Nothing changes these three fields afterwards, and ShortName and FullName are rebuilt
 * from them on each call. For example, "C:\pics\archive.tar.gz" gives path "C:\pics", title
 * "archive.tar" and extension ".gz".
 */
namespace Dranefen.General
    {
    /// <summary>
    /// A file name split into directory, title and extension.
    /// </summary>
    public class FilenameBuilder : IReadonlyFilenameBuilder
        {
        string path;

        string title;

        string extension;

        public FilenameBuilder(string fullName)
            {
            this.path = System.IO.Path.GetDirectoryName(fullName);
            this.title = System.IO.Path.GetFileNameWithoutExtension(fullName);
            // The extension keeps its leading dot, so ShortName can join title and extension with
            // nothing in between.
            this.extension = System.IO.Path.GetExtension(fullName);
            }

        public string Title
            {
            get { return this.title; }
            }

        public string Extension
            {
            get { return this.extension; }
            }

        public string ShortName
            {
            get { return this.title + this.extension; }
            }

        public string Path
            {
            get { return this.path; }
            }

        public string FullName
            {
            // Combine puts the separator back between directory and short name; a bare "cat.jpg"
            // has an empty path and gives back just "cat.jpg".
            get { return System.IO.Path.Combine(this.path, this.ShortName); }
            }

        public override string ToString()
            {
            return this.FullName;
            }
        }
    }
