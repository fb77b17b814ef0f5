/*
 * Event data for progress on one artwork step: it pairs an action index and the step with byte
 * counts that go to the ProgressEventArgs base. All values are set once in the constructor and
 * only read afterwards.
 */
using Dranefen.PluginServices.Filtering;
using Dranefen.PluginsInterface.Artwork;

namespace Dranefen.PluginServices.Artwork
{
    public sealed class ArtworkStepProgressEventArgs : ProgressEventArgs
    {
        private readonly int _actionIndex;
        private readonly ArtworkStepBase _step;

        public ArtworkStepProgressEventArgs(int actionIndex, ArtworkStepBase step, long currentByte, long totalBytes)
            : base(currentByte, totalBytes)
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
