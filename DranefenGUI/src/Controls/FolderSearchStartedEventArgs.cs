/*
 * Event data that carries a public string array named PinnedFolders.
 */
using System;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.GUI.Controls
{
    public class FolderSearchStartedEventArgs : EventArgs
    {
        public string[] PinnedFolders;
    }
}
