namespace Dranefen.General
    {
    #region NameSpaces

    using System;

    #endregion

    /// <summary>
    /// Implemented by the main application to switch panels and open preferences.
    /// </summary>
    public interface IApplicationHost
        {
        /// <summary>
        /// Occurs when application panel is changed (often switched).
        /// </summary>
        event EventHandler<ApplicationPanelEventArgs> ActivePanelChanged;

        /// <summary>
        /// Switch to a specific application panel.
        /// </summary>
        /// <param name="panel">The panel to show.</param>
        void SwitchPanel(ApplicationPanels panel);

        /// <summary>
        /// Launches the application preferences panel form.
        /// </summary>
        /// <param name="panel"></param>
        void LaunchPreferencesPanel(ApplicationPreferencesPanels panel);

        /// <summary>
        /// Gets the active application panel.
        /// </summary>
        BaseApplicationPanel ActivePanel { get; }
        }
    }
