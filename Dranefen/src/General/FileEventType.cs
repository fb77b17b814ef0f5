/*
 * Names kinds of file events; None is the zero default.
 */
namespace Dranefen.General
    {
    #region NameSpaces


    #endregion

    public enum FileEventType
        {
        None,

        Deleted,

        Changed,

        Moved,

        Copied
        }
    }
