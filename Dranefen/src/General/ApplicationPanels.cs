namespace Dranefen.General
    {
    #region NameSpaces


    #endregion

    /// <summary>
    /// An enumeration representing all types of application's panels.
    /// </summary>
    public enum ApplicationPanels
        {
        /// <summary>
        /// Represent the showroom panel.
        /// </summary>
        Showroom,

        /// <summary>
        /// Represents the auto-designer panel.
        /// </summary>
        AutoDesigner,
        
        /// <summary>
        /// Represents the editor panel.
        /// </summary>
        Editor,

        /// <summary>
        /// Represents the sharing panel.
        /// </summary>
        Sharing,
        
        /// <summary>
        /// Represents the siteBuilder panel.
        /// </summary>
        SiteBuilder
        }
    }
