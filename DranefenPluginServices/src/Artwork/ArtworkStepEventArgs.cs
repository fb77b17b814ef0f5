/*
 * Carries an action index and its artwork step as event data; both are set once in the constructor
 * and then only read, and step is not checked for null.
 */
using System;
using Dranefen.PluginsInterface.Artwork;

namespace Dranefen.PluginServices.Artwork
{
    public sealed class ArtworkStepEventArgs : EventArgs
    {
        private readonly int _actionIndex;
        private readonly ArtworkStepBase _step;

        public ArtworkStepEventArgs(int actionIndex, ArtworkStepBase step)
        {
            _step = step;
            _actionIndex = actionIndex;
        }

        public int ActionIndex
        {
            get { return _actionIndex; }
        }

        public ArtworkStepBase Step
        {
            get { return _step; }
        }
    }
}
