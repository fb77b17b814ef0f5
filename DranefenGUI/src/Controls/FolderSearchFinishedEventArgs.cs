using System;

namespace Dranefen.GUI.Controls
{
    public class FolderSearchFinishedEventArgs : EventArgs
    {
        private int totalFound;

        public FolderSearchFinishedEventArgs(int totalFound)
        {
            this.totalFound = totalFound;
        }

        /// <summary>
        /// The number of folders the search reported.
        /// </summary>
        public int TotalFound
        {
            get { return totalFound; }
        }
    }
}
