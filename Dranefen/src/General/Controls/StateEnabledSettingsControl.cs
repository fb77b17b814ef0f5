using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.General.Controls
{
    /// <summary>
    /// Represents a control that can save and load a specific state.
    /// </summary>
    public class StateEnabledSettingsControl : SynchronizedSettingsControl
    {
        private IContainer components;

        /// <summary>
        /// The constructor runs the designer setup, so the components container exists before
        /// Dispose can run.
        /// </summary>
        public StateEnabledSettingsControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed here, and only when disposing; the base class
            // still runs in every case.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads a previously saved state.
        /// </summary>
        /// <param name="state">A <see cref="DialogState"/> object previously created by <see cref="SaveState"/>.</param>
        public virtual void LoadState(DialogState state)
        {
            // No state to load defined in base class
        }

        /// <summary>
        /// Saves the current state of the control.
        /// </summary>
        /// <returns>A <see cref="DialogState"/> object which represents the state of the control.</returns>
        public virtual DialogState SaveState()
        {
            // The base class has no state, and callers must handle null. ToStateString turns null
            // into an empty array.
            return null;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
