namespace Dranefen.General
{
    /// <summary>Represents a Windows 7 library.</summary>
    public class Win7Library
    {
        string name;

        /// <summary>Gets or sets the name of the library.</summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        string[] folders;

        /// <summary>Gets or sets the folders of the library.</summary>
        public string[] Folders
        {
            get { return this.folders; }
            set { this.folders = value; }
        }
    }
}
