#region NameSpaces

using System.Resources;

using Dranefen.General;

#endregion

namespace Dranefen.Cultures
	{
    #region Basic Enumeration

    #region Cultures
    /// <summary>
    /// An enum holding the supported names of the cultures.
    /// </summary>
    public enum Cultures
        {
        /// <summary>
        /// Represents the English (US) culture name.
        /// </summary>
        en_US,

        /// <summary>
        /// Represents the Hebrew culture name.
        /// </summary>
        he_IL
        }
    #endregion

    #endregion
    }
