using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.Win32;


namespace Dranefen.GUI {
    /// <summary>
    /// Skinned implementation of a <see cref="Button"/> for use within
    /// a <see cref="TabbedPanelsHost"/>
    /// </summary>
    /// <remarks>
    /// TabButton contains a <see cref="RelatedPanel"/> property which allows access
    /// to the panel it is related to within a <see cref="TabbedPanelsHost"/>.
    /// <para>
    /// When selected, the selected skin file will be used to render the button.
    /// </para>
    /// </remarks>
    [ToolboxItem(false)]
    public sealed class TabButton : Button {
        /// <summary>
        /// The related panel can be reassigned later through RelatedPanel.
        /// </summary>
        HostedPanel relatedPanel;
        string normalSkin = @"Dranefen/GUI/Skins/TabButtonNormal.png";
        string selectedSkin = @"Dranefen/GUI/Skins/TabButtonSelected.png";

        /// <summary>
        /// Creates a new instance of <see cref="TabButton"/>
        /// </summary>
        /// <param name="relatedPanel">
        /// <see cref="RelatedPanel"/> that should be set for the new instance
        /// </param>
        public TabButton(HostedPanel relatedPanel) {
            this.relatedPanel = relatedPanel;
        }

        /// <summary>
        /// Points to <see cref="TabButton.normalSkin"/>
        /// </summary>
        protected override string DefaultSkinPath { get { return normalSkin; } }

        /// <summary>
        /// Always SkinType.Custom
        /// </summary>
        public override SkinType SkinType {
            // The getter ignores the stored value, so the setter only affects the base state and
            // is never seen through this property.
            get { return SkinType.Custom; }
            set { base.SkinType = value; }
        }

        /// <summary>
        /// Points to the TabButton base color of the containing form's skin design if
        /// <see cref="Button.BaseColorType"/> equals SkinType.Inherit, the containing
        /// form is SkinnedForm and that color is set. Otherwise, points to the base default.
        /// </summary>
        protected override Color DefaultBaseColor {
            get {
                // FindForm() walks up the parent chain, so the base colour follows the form this
                // button is currently placed on and changes if it is moved.
                if (BaseColorType == SkinType.Inherit 
                    && FindForm() is SkinnedForm) {
                    SkinnedForm form = (SkinnedForm)FindForm();
                    // Color.Empty means the design sets no colour, which falls back to the base
                    // default.
                    if (form.SkinDesign.TabButton.BaseColor != Color.Empty)
                        return form.SkinDesign.TabButton.BaseColor;
                }
                return base.DefaultBaseColor;
            }
        }

        /// <summary>
        /// <see cref="HostedPanel"/> that this TabButton is related to
        /// </summary>
        public HostedPanel RelatedPanel { 
            get { return relatedPanel; }
            set { relatedPanel = value; }
        }

        /// <summary>
        /// Points to TabbedPanelsHost.SelectTabOnDragEnter
        /// </summary>
        public override bool AllowDrop { 
            // Every read needs a related panel whose Host is a TabbedPanelsHost. A null panel
            // throws a NullReferenceException and any other host type throws an
            // InvalidCastException.
            get { return 
                ( (TabbedPanelsHost) relatedPanel.Host).SelectTabOnDragEnter; }
        }

        /// <summary>
        /// Selects this tab, provided
        /// TabbedPanelsHost.SelectTabOnDragEnter is true.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent) {
            // With the as-cast, a host of another type gives null, so the next line throws a
            // NullReferenceException rather than an InvalidCastException.
            TabbedPanelsHost host = relatedPanel.Host as TabbedPanelsHost;
            if (host.SelectTabOnDragEnter) {
                host.SetCurrentTabButton(this);
            }

            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Clears the tab selection, provided
        /// TabbedPanelsHost.SelectTabOnDragEnter is true.
        /// </summary>
        protected override void OnDragLeave(EventArgs e) {
            TabbedPanelsHost host = relatedPanel.Host as TabbedPanelsHost;
            if (host.SelectTabOnDragEnter) {
                // Passing null leaves no tab selected, so dragging out of the strip takes back the
                // selection made on drag enter.
                host.SetCurrentTabButton(null);
            }

            base.OnDragLeave(e);
        }

        /// <summary>
        /// Applies the selected skin
        /// </summary>
        public void ApplySelectedSkin() {
            // The skin is changed only through SkinPath, so the next render uses the selected
            // image.
            SkinPath = selectedSkin;
        }

        /// <summary>
        /// Applies the normal skin
        /// </summary>
        public void ApplyNormalSkin() {
            SkinPath = normalSkin;
        }
    }
}
