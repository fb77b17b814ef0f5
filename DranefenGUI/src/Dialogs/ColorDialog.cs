/*
 * Shows a skinned dialog for picking one color from four tabs: an advanced picker and web, system
 * and custom palettes. A color change in any picker goes through SetColor, which gives all four
 * pickers the same color under the eventsDisabled guard, so switching tabs keeps the choice. The
 * custom palette can be set per dialog or shared through the static GlobalCustomColors. Bottom
 * buttons add the current color to that list, remove it or clear the list, and their enabled state
 * depends on whether the color is already listed. Double-clicking a palette entry accepts the
 * color and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Dranefen.GUI.Dialogs;
using Dranefen.Properties;
using Dranefen.GUI.Components;

namespace Dranefen.GUI.Dialogs
{
	public class ColorDialog : SkinnedForm
	{
		#region Attributes

		/// <summary>
		/// Shared by every dialog instance; UseGlobalCustomColors hands this same list to the
		/// custom picker.
		/// </summary>
		public static List<Color> GlobalCustomColors = new List<Color>();

		private IContainer components = null;
		private AdvancedColorPicker advancedColorPicker;
		private System.Windows.Forms.Panel badgePanel;
		private Dranefen.GUI.Button okButton;
		private Dranefen.GUI.Button cancelButton;
		private TabbedPanelsHost tabbedPanelsHost;
		private HostedPanel advancedToolsPanel;
		private HostedPanel webPalettePanel;
		private HostedPanel systemPalettePanel;
		private PredefinedColorPicker webColorPicker;
		private PredefinedColorPicker systemColorPicker;

		private HostedPanel customPalettePanel;
		private PredefinedColorPicker customColorPicker;
		private IconButton removeColorToCustomPalette;
		private IconButton addColorToCustomPalette;
		private System.Windows.Forms.Panel paletteModifyButtonsWrapper;
		private IconButton applyAndSaveSystemButton;
		private Dranefen.GUI.Components.ToolTip toolTip;
		/// <summary>
		/// Raised only inside SetColor; every SelectedColorChanged handler and the double-click
		/// handler check it before acting.
		/// </summary>
		bool eventsDisabled = false;

		#endregion

		#region C# boilerplate

		/// <summary>
		/// Every property and method below reaches into controls created here, so nothing may touch
		/// them before this call.
		/// </summary>
		public ColorDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
#pragma warning disable
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
#pragma warning restore
		}

		/// <summary>
		/// Besides layout, this wires the behavior. After a Yes answer, the remove button's inline
		/// handler clears the whole custom list. The web and custom pickers use inline handlers
		/// that follow the same guard-then-SetColor pattern as the named handlers. okButton returns
		/// DialogResult.Cancel and is the CancelButton; cancelButton, labelled "Ok", returns OK and
		/// is the AcceptButton.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorDialog));
			this.advancedColorPicker = new Dranefen.GUI.AdvancedColorPicker();
			this.badgePanel = new System.Windows.Forms.Panel();
			this.paletteModifyButtonsWrapper = new System.Windows.Forms.Panel();
			this.addColorToCustomPalette = new Dranefen.GUI.IconButton();
			this.removeColorToCustomPalette = new Dranefen.GUI.IconButton();
			this.applyAndSaveSystemButton = new Dranefen.GUI.IconButton();
			this.okButton = new Dranefen.GUI.Button();
			this.cancelButton = new Dranefen.GUI.Button();
			this.tabbedPanelsHost = new Dranefen.GUI.TabbedPanelsHost();
			this.advancedToolsPanel = new Dranefen.GUI.HostedPanel();
			this.webPalettePanel = new Dranefen.GUI.HostedPanel();
			this.webColorPicker = new Dranefen.GUI.Dialogs.PredefinedColorPicker();
			this.systemPalettePanel = new Dranefen.GUI.HostedPanel();
			this.systemColorPicker = new Dranefen.GUI.Dialogs.PredefinedColorPicker();
			this.customPalettePanel = new Dranefen.GUI.HostedPanel();
			this.customColorPicker = new Dranefen.GUI.Dialogs.PredefinedColorPicker();
			this.toolTip = new Dranefen.GUI.Components.ToolTip();
			this.ContainerPanel.SuspendLayout();
			this.badgePanel.SuspendLayout();
			this.paletteModifyButtonsWrapper.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tabbedPanelsHost)).BeginInit();
			this.tabbedPanelsHost.SuspendLayout();
			this.advancedToolsPanel.SuspendLayout();
			this.webPalettePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.webColorPicker)).BeginInit();
			this.systemPalettePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.systemColorPicker)).BeginInit();
			this.customPalettePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.customColorPicker)).BeginInit();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.tabbedPanelsHost);
			this.ContainerPanel.Controls.Add(this.badgePanel);
			this.ContainerPanel.Size = new System.Drawing.Size(391, 373);
			this.toolTip.SetToolTip(this.ContainerPanel, "");
			// 
			// advancedColorPicker
			// 
			this.advancedColorPicker.Color = System.Drawing.Color.Red;
			this.advancedColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.advancedColorPicker.Location = new System.Drawing.Point(0, 0);
			this.advancedColorPicker.Name = "advancedColorPicker";
			this.advancedColorPicker.Size = new System.Drawing.Size(383, 298);
			this.advancedColorPicker.TabIndex = 0;
			this.toolTip.SetToolTip(this.advancedColorPicker, "");
			this.advancedColorPicker.SelectedColorChanged += new System.EventHandler(this.advancedColorPicker_SelectedColorChanged);
			// 
			// badgePanel
			// 
			this.badgePanel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.badgePanel.Controls.Add(this.paletteModifyButtonsWrapper);
			this.badgePanel.Controls.Add(this.applyAndSaveSystemButton);
			this.badgePanel.Controls.Add(this.okButton);
			this.badgePanel.Controls.Add(this.cancelButton);
			this.badgePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.badgePanel.Location = new System.Drawing.Point(0, 341);
			this.badgePanel.Name = "badgePanel";
			this.badgePanel.Size = new System.Drawing.Size(391, 32);
			this.badgePanel.TabIndex = 0;
			this.toolTip.SetToolTip(this.badgePanel, "");
			// 
			// paletteModifyButtonsWrapper
			// 
			this.paletteModifyButtonsWrapper.Controls.Add(this.addColorToCustomPalette);
			this.paletteModifyButtonsWrapper.Controls.Add(this.removeColorToCustomPalette);
			this.paletteModifyButtonsWrapper.Location = new System.Drawing.Point(3, 3);
			this.paletteModifyButtonsWrapper.Name = "paletteModifyButtonsWrapper";
			this.paletteModifyButtonsWrapper.Size = new System.Drawing.Size(67, 26);
			this.paletteModifyButtonsWrapper.TabIndex = 2;
			this.toolTip.SetToolTip(this.paletteModifyButtonsWrapper, "");
			this.paletteModifyButtonsWrapper.Visible = false;
			// 
			// addColorToCustomPalette
			// 
			this.addColorToCustomPalette.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.addColorToCustomPalette.Image = global::Dranefen.Properties.Resources.padded_add;
			this.addColorToCustomPalette.Location = new System.Drawing.Point(25, 1);
			this.addColorToCustomPalette.Name = "addColorToCustomPalette";
			this.addColorToCustomPalette.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.False;
			this.addColorToCustomPalette.Size = new System.Drawing.Size(24, 24);
			this.addColorToCustomPalette.SkinPath = "Controls\\SkinlessButton.png";
			this.addColorToCustomPalette.TabIndex = 1;
			this.addColorToCustomPalette.Text = "nevim";
			this.addColorToCustomPalette.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip.SetToolTip(this.addColorToCustomPalette, "Add to palette");
			this.addColorToCustomPalette.Click += new System.EventHandler(this.addColorToCustomPalette_Click);
			// 
			// removeColorToCustomPalette
			// 
			this.removeColorToCustomPalette.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.removeColorToCustomPalette.Image = global::Dranefen.Properties.Resources.padded_del;
			this.removeColorToCustomPalette.Location = new System.Drawing.Point(0, 1);
			this.removeColorToCustomPalette.Name = "removeColorToCustomPalette";
			this.removeColorToCustomPalette.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.False;
			this.removeColorToCustomPalette.Size = new System.Drawing.Size(24, 24);
			this.removeColorToCustomPalette.SkinPath = "Controls\\SkinlessButton.png";
			this.removeColorToCustomPalette.TabIndex = 0;
			this.removeColorToCustomPalette.Text = "nevim";
			this.removeColorToCustomPalette.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip.SetToolTip(this.removeColorToCustomPalette, "Remove from palette");
			this.removeColorToCustomPalette.Click += new System.EventHandler((e, a) =>
			{
				if (MsgBox.Show("This will clear all custom colors palette?", "Are you sure", MessageBoxButtons.YesNo, MessageBoxIcon.Question, this) == DialogResultType.Yes)
				{
					customColorPicker.CustomColors.Clear();
					customColorPicker.UpdateColorsList();
					UpdateButtonsAvailability();
				}
			});
			// 
			// applyAndSaveSystemButton
			// 
			this.applyAndSaveSystemButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.applyAndSaveSystemButton.Image = global::Dranefen.Properties.Resources.padded_save;
			this.applyAndSaveSystemButton.Location = new System.Drawing.Point(3, 4);
			this.applyAndSaveSystemButton.Name = "applyAndSaveSystemButton";
			this.applyAndSaveSystemButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.False;
			this.applyAndSaveSystemButton.Size = new System.Drawing.Size(24, 24);
			this.applyAndSaveSystemButton.SkinPath = "Controls\\SkinlessButton.png";
			this.applyAndSaveSystemButton.TabIndex = 0;
			this.applyAndSaveSystemButton.Text = "nevim";
			this.applyAndSaveSystemButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip.SetToolTip(this.applyAndSaveSystemButton, "Apply, save and close");
			this.applyAndSaveSystemButton.Click += new System.EventHandler(this.applyAndSaveSystemButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.okButton.Image = null;
			this.okButton.Location = new System.Drawing.Point(225, 6);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(80, 22);
			this.okButton.SkinPath = "Controls\\FormButton.png";
			this.okButton.TabIndex = 1;
			this.okButton.Text = "Cancel";
			this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.okButton, "");
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cancelButton.Image = null;
			this.cancelButton.Location = new System.Drawing.Point(307, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 22);
			this.cancelButton.SkinPath = "Controls\\FormButton.png";
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Ok";
			this.cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.cancelButton, "");
			// 
			// tabbedPanelsHost
			// 
			this.tabbedPanelsHost.Controls.Add(this.advancedToolsPanel);
			this.tabbedPanelsHost.Controls.Add(this.systemPalettePanel);
			this.tabbedPanelsHost.Controls.Add(this.webPalettePanel);
			this.tabbedPanelsHost.Controls.Add(this.customPalettePanel);
			this.tabbedPanelsHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabbedPanelsHost.ItemSize = new System.Drawing.Size(100, 35);
			this.tabbedPanelsHost.ItemsSizeMode = Dranefen.GUI.TabbedPanelsHost.ItemsSizeModes.ByText;
			this.tabbedPanelsHost.Location = new System.Drawing.Point(0, 0);
			this.tabbedPanelsHost.Name = "panelsHost";
			this.tabbedPanelsHost.SelectedIndex = 0;
			this.tabbedPanelsHost.SelectedPanel = this.advancedToolsPanel;
			this.tabbedPanelsHost.Size = new System.Drawing.Size(391, 341);
			this.tabbedPanelsHost.TabIndex = 2;
			this.toolTip.SetToolTip(this.tabbedPanelsHost, "");
			this.tabbedPanelsHost.SelectedPanelChanged += new Dranefen.GUI.PanelsHost.SelectedPanelChangedHandler(this.panelsHost_SelectedPanelChanged);
			// 
			// advancedToolsPanel
			// 
			this.advancedToolsPanel.Controls.Add(this.advancedColorPicker);
			this.advancedToolsPanel.Image = null;
			this.advancedToolsPanel.Location = new System.Drawing.Point(4, 39);
			this.advancedToolsPanel.Name = "advancedToolsPanel";
			this.advancedToolsPanel.Size = new System.Drawing.Size(383, 298);
			this.advancedToolsPanel.TabFontColor = System.Drawing.Color.Empty;
			this.advancedToolsPanel.Text = "Advanced Settings";
			this.toolTip.SetToolTip(this.advancedToolsPanel, "");
			// 
			// webPalettePanel
			// 
			this.webPalettePanel.Controls.Add(this.webColorPicker);
			this.webPalettePanel.Image = null;
			this.webPalettePanel.Location = new System.Drawing.Point(4, 39);
			this.webPalettePanel.Name = "webPalettePanel";
			this.webPalettePanel.Size = new System.Drawing.Size(383, 298);
			this.webPalettePanel.TabFontColor = System.Drawing.Color.Empty;
			this.webPalettePanel.Text = "Web Colors Palette";
			this.toolTip.SetToolTip(this.webPalettePanel, "");
			// 
			// webColorPicker
			// 
			this.webColorPicker.Color = System.Drawing.Color.Empty;
			this.webColorPicker.ColorSet = Dranefen.GUI.Dialogs.PredefinedColorPicker.ColorSetType.Web;
			this.webColorPicker.CustomColors = ((System.Collections.Generic.List<System.Drawing.Color>)(resources.GetObject("webColorPicker.CustomColors")));
			this.webColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webColorPicker.Location = new System.Drawing.Point(0, 0);
			this.webColorPicker.Name = "webColorPicker";
			this.webColorPicker.Size = new System.Drawing.Size(383, 298);
			this.webColorPicker.TabIndex = 0;
			this.toolTip.SetToolTip(this.webColorPicker, "");
			this.webColorPicker.SelectedColorDoubleClicked += new System.EventHandler(this.predefinedColorPicker_SelectedColorDoubleClicked);
			this.webColorPicker.SelectedColorChanged += new System.EventHandler((e, a) =>
			{
				if (eventsDisabled) return;
				SetColor(webColorPicker.Color);
			});
			// 
			// systemPalettePanel
			// 
			this.systemPalettePanel.Controls.Add(this.systemColorPicker);
			this.systemPalettePanel.Image = null;
			this.systemPalettePanel.Location = new System.Drawing.Point(4, 39);
			this.systemPalettePanel.Name = "systemPalettePanel";
			this.systemPalettePanel.Size = new System.Drawing.Size(383, 298);
			this.systemPalettePanel.TabFontColor = System.Drawing.Color.Empty;
			this.systemPalettePanel.Text = "System Colors Palette";
			this.toolTip.SetToolTip(this.systemPalettePanel, "");
			// 
			// systemColorPicker
			// 
			this.systemColorPicker.Color = System.Drawing.Color.Empty;
			this.systemColorPicker.ColorSet = Dranefen.GUI.Dialogs.PredefinedColorPicker.ColorSetType.System;
			this.systemColorPicker.CustomColors = ((System.Collections.Generic.List<System.Drawing.Color>)(resources.GetObject("systemColorPicker.CustomColors")));
			this.systemColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.systemColorPicker.Location = new System.Drawing.Point(0, 0);
			this.systemColorPicker.Name = "systemColorPicker";
			this.systemColorPicker.Size = new System.Drawing.Size(383, 298);
			this.systemColorPicker.TabIndex = 1;
			this.toolTip.SetToolTip(this.systemColorPicker, "");
			this.systemColorPicker.SelectedColorDoubleClicked += new System.EventHandler(this.predefinedColorPicker_SelectedColorDoubleClicked);
			this.systemColorPicker.SelectedColorChanged += new System.EventHandler(this.systemColorPicker_SelectedColorChanged);
			// 
			// customPalettePanel
			// 
			this.customPalettePanel.Controls.Add(this.customColorPicker);
			this.customPalettePanel.Image = null;
			this.customPalettePanel.Location = new System.Drawing.Point(4, 39);
			this.customPalettePanel.Name = "customPalettePanel";
			this.customPalettePanel.Size = new System.Drawing.Size(383, 298);
			this.customPalettePanel.TabFontColor = System.Drawing.Color.Empty;
			this.customPalettePanel.Text = "Custom Colors Palette";
			this.toolTip.SetToolTip(this.customPalettePanel, "");
			// 
			// customColorPicker
			// 
			this.customColorPicker.Color = System.Drawing.Color.Empty;
			this.customColorPicker.ColorSet = Dranefen.GUI.Dialogs.PredefinedColorPicker.ColorSetType.Custom;
			this.customColorPicker.CustomColors = ((System.Collections.Generic.List<System.Drawing.Color>)(resources.GetObject("customColorPicker.CustomColors")));
			this.customColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customColorPicker.Location = new System.Drawing.Point(0, 0);
			this.customColorPicker.Name = "customColorPicker";
			this.customColorPicker.Size = new System.Drawing.Size(383, 298);
			this.customColorPicker.TabIndex = 2;
			this.toolTip.SetToolTip(this.customColorPicker, "");
			this.customColorPicker.SelectedColorDoubleClicked += new System.EventHandler(this.predefinedColorPicker_SelectedColorDoubleClicked);
			this.customColorPicker.SelectedColorChanged += new System.EventHandler((e, a) =>
			{
				if (eventsDisabled) return;
				SetColor(customColorPicker.Color);
			});
			// 
			// ColorDialog
			// 
			this.AcceptButton = this.cancelButton;
			this.CancelButton = this.okButton;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(401, 405);
			this.MaximumSize = new System.Drawing.Size(1290, 1001);
			this.Name = "ColorDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Color Dialog";
			this.ContainerPanel.ResumeLayout(false);
			this.badgePanel.ResumeLayout(false);
			this.badgePanel.PerformLayout();
			this.paletteModifyButtonsWrapper.ResumeLayout(false);
			this.paletteModifyButtonsWrapper.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tabbedPanelsHost)).EndInit();
			this.tabbedPanelsHost.ResumeLayout(false);
			this.tabbedPanelsHost.PerformLayout();
			this.advancedToolsPanel.ResumeLayout(false);
			this.webPalettePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.webColorPicker)).EndInit();
			this.systemPalettePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.systemColorPicker)).EndInit();
			this.customPalettePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.customColorPicker)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reads whichever picker is on the visible tab. The setter goes through SetColor, so
		/// assigning a color also updates every picker and the button states.
		/// </summary>
		public Color Color
		{
			get
			{
				// The selected tab is matched by its Text, so renaming a panel's Text without
				// updating these cases makes the getter return Color.Empty.
				switch (tabbedPanelsHost.SelectedPanel.Text)
				{
					case "Web Colors Palette":
						return webColorPicker.Color;
					
					case "System Colors Palette":
						return systemColorPicker.Color;
					
					case "Advanced Settings":
						return advancedColorPicker.Color;
					
					case "Custom Colors Palette":
						return customColorPicker.Color;

					default:
						return Color.Empty;
				}
			}
			set
			{
				SetColor(value);
			}
		}

		/// <summary>
		/// Setting the list also refreshes which palette buttons are enabled.
		/// </summary>
		public List<Color> CustomColors
		{
			get { return customColorPicker.CustomColors; }
			set
			{
				customColorPicker.CustomColors = value;
				UpdateButtonsAvailability();
			}
		}
		
		/// <summary>
		/// Determines whether user can select transparent color.
		/// </summary>
		public bool AllowColorTransparency
		{
			get { return advancedColorPicker.AllowColorTransparency; }
			set { advancedColorPicker.AllowColorTransparency = value; }
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// Changes color for all pickers (!). 
		/// </summary>
		private void SetColor(Color color)
		{
			// Set before any picker is assigned so the SelectedColorChanged handlers return early;
			// without it each assignment would call SetColor again and recurse through the other
			// pickers.
			eventsDisabled = true;
			// All four pickers are written before the buttons are updated, because
			// UpdateButtonsAvailability reads Color from whichever tab is selected.
			webColorPicker.Color = color;
			systemColorPicker.Color = color;
			advancedColorPicker.Color = color;

			customColorPicker.Color = color;
			UpdateButtonsAvailability();
			// Cleared only after every picker and the button state are updated, so the next user
			// change is handled normally.
			eventsDisabled = false;
		}

		public void UseGlobalCustomColors()
		{
			// Goes through the CustomColors setter rather than the picker directly, so the button
			// states are refreshed for the shared list.
			CustomColors = GlobalCustomColors;
		}
		
		private void UpdateButtonsAvailability()
		{
			// A null palette leaves both buttons in whatever state they already had.
			if (customColorPicker.CustomColors != null)
			{
				// Uses the Color property, so membership is tested against the color of the
				// currently selected tab.
				bool isInPalette = customColorPicker.CustomColors.Contains(Color);
				// Example: if Red is selected and already in the palette, the save button is
				// disabled and addColorToCustomPalette, whose handler removes the color, is
				// enabled; if Red is not listed, the reverse holds.
				applyAndSaveSystemButton.Enabled = !isInPalette;
				addColorToCustomPalette.Enabled = isInPalette;
			}
		}

		#region Handlers

		/// <summary>
		/// Handles the event come from predefined "system" color picker.
		/// </summary>
		private void systemColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			SetColor(systemColorPicker.Color);
		}

		/// <summary>
		/// Handles the event come from advanced color picker.
		/// </summary>
		private void advancedColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			if (eventsDisabled) return;
			SetColor(advancedColorPicker.Color);
		}

		private void applyAndSaveSystemButton_Click(object sender, EventArgs e)
		{
			// Duplicates are never added; the advanced picker's color is used because SetColor
			// keeps all pickers equal.
			if (customColorPicker.CustomColors.Contains(advancedColorPicker.Color)) return;
			// UpdateColorsList makes the custom picker show the new entry.
			customColorPicker.CustomColors.Add(advancedColorPicker.Color);
			customColorPicker.UpdateColorsList();
			applyAndSaveSystemButton.Enabled = false;
		}

		private void addColorToCustomPalette_Click(object sender, EventArgs e)
		{
			// Only a color already in the palette can be removed; otherwise the click does
			// nothing.
			if (!customColorPicker.CustomColors.Contains(customColorPicker.Color)) return;
			// The list is refreshed and the button states recomputed, so the save button can be
			// enabled again for the color that was just removed.
			customColorPicker.CustomColors.Remove(customColorPicker.Color);
			customColorPicker.UpdateColorsList();
			UpdateButtonsAvailability();
		}

		private void panelsHost_SelectedPanelChanged(object sender, PanelsHost.HostedPanelEventArgs e)
		{
			// The palette edit buttons and the save button are never shown together: the edit
			// buttons only on the custom tab, the save button on every other tab.
			paletteModifyButtonsWrapper.Visible = tabbedPanelsHost.SelectedPanel == customPalettePanel;
			// Only visibility changes here; enabled state is left to UpdateButtonsAvailability.
			applyAndSaveSystemButton.Visible = (tabbedPanelsHost.SelectedPanel != customPalettePanel);
		}

		private void predefinedColorPicker_SelectedColorDoubleClicked(object sender, EventArgs e)
		{
			// Ignored while SetColor is propagating a color, so a double-click raised during that
			// sync cannot close the dialog.
			if (eventsDisabled) return;

			// This handler is attached only to the three PredefinedColorPicker instances, so
			// sender is one of them.
			var picker = sender as PredefinedColorPicker;

			// SetColor runs before Close, so the Color property returns the double-clicked value
			// whichever tab is selected.
			SetColor(picker.Color);
			DialogResult = DialogResult.OK;
			Close();
		}

		#endregion 
		#endregion

	}
}
