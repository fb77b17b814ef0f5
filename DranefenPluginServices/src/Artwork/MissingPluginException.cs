/*
 * Signals that a needed plugin is absent; Message is overridden to always return the same fixed
 * guidance text.
 */
using System;

namespace Dranefen.PluginServices.Artwork
{
    public class MissingPluginException : Exception
    {
        public override string Message
        {
            get { return "The requested activity is based on a plugin which is not part of this Plugins Manager. It most likely does not exist or it was not loaded. You can try to import it manually from the Artwork Tab.";}
        }
    }
}
