using System;
using Dranefen.General;

namespace Dranefen.Global
{
    /// <summary>
    /// An IApplicationHost whose methods do nothing. It reports no active panel and always reports
    /// the program as licensed and usable.
    /// </summary>
    public class VirtualHost : IApplicationHost
    {
        #region Inherited Methods

        /// <summary>
        /// Inherited SwitchPanel
        /// </summary>
        /// <param name="panel"></param>
        public void SwitchPanel(ApplicationPanels panel)
        {
        }

        /// <summary>
        /// Inherited UpdateExtraDetails
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="content"></param>
        public void UpdateExtraDetails(string caption, string content)
        {

        }

        /// <summary>
        /// Inherited UpdateExtraDetails
        /// </summary>
        /// <param name="imagePath"></param>
        public void UpdateExtraDetails(string imagePath)
        {

        }

        /// <summary>
        /// Inherited LaunchPreferencesPanel
        /// </summary>
        /// <param name="panel"></param>
        public void LaunchPreferencesPanel(ApplicationPreferencesPanels panel)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Inherited ActivePanel
        /// </summary>
        public BaseApplicationPanel ActivePanel
        {
            // Always null, so callers must check before using the panel.
            get { return null; }
        }

        /// <summary>
        /// Inherited IsLicensed
        /// </summary>
        public bool IsLicensed
        {
            // Always true, so any licence check made through this host passes.
            get { return true; }
        }

        /// <summary>
        /// Inherited CanUseProgram
        /// </summary>
        public bool CanUseProgram
        {
            get { return true; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Inherited ActivePanelChanged
        /// </summary>
        public event EventHandler<ApplicationPanelEventArgs> ActivePanelChanged;

        /// <summary>
        /// Starts ActivePanelChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onActivePanelChanged(object sender, ApplicationPanelEventArgs e)
        {
            // The null check is needed because raising an event with no subscribers would throw
            // NullReferenceException.
            if (ActivePanelChanged != null)
            {
                ActivePanelChanged(sender, e);
            }
        }
        #endregion
    }
}
