/*
 * Event data that hands back an auto-designer result as a map from each Page to its Bitmap; the
 * dictionary is stored as given and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.PluginServices.AutoDesigner
{
    public class AutoDesignerProcessEventArgs : EventArgs
    {
        private Dictionary<Page, Bitmap> _result;

        public AutoDesignerProcessEventArgs(Dictionary<Page, Bitmap> result)
        {
            _result = result;
        }

        public Dictionary<Page, Bitmap> Result
        {
            get { return _result; }
        }
    }
}
