/*
 * A zoom bar of zoom-in and zoom-out buttons, a trackbar and a fit button, tied to one
 * ZoomableControl. The trackbar holds the zoom as a whole percentage, so Value 150 stands for Zoom
 * 1.5. Moving the trackbar writes Value / 100 to the control's Zoom. The control's ZoomChanged
 * event writes its Zoom back to the trackbar. The buttons change the control and then copy its
 * resulting zoom to the trackbar. ResetValues sets the trackbar range either from the control's
 * limits or from the custom values. m_ignoreEvents stops the trackbar handler from writing back
 * while this code moves the trackbar itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.GUI
{
    /// <summary>
    /// The ZoomControlBox user provides a visual interface that allows the user to modify a zoom factor.
    /// </summary>
    public class ZoomControlBox : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private Dranefen.GUI.Components.ToolTip toolTip1;
        private IconButton ib_Zoomout;
        private IconButton ib_Zoomin;
        private HorizontalTrackBar tb_Zoom;
        private IconButton ib_FitControl;
        private System.Windows.Forms.Panel m_panel_main;
        private System.Windows.Forms.Panel m_panel_fitControl;

        /// <summary>
        /// While true, the trackbar's ValueChanged handler set up in InitializeComponent does not
        /// write to ZoomableControl.Zoom.
        /// </summary>
        private bool m_ignoreEvents = false;

        /// <summary>
        /// The <see cref="ZoomableControl">ZoomableControl</see> that is associated with this control.
        /// </summary>
        public ZoomableControl m_ZoomableControl;

        /// <summary>
        /// Backs LimitZoomAsControl and picks where ResetValues takes the trackbar range from.
        /// </summary>
        private bool m_resetvalue = true;

        /// <summary>
        /// Initializes a new instance of the ZoomControlBox class.
        /// </summary>
        public ZoomControlBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        /// <summary>
        /// Initialize the designer injected components.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_panel_main = new System.Windows.Forms.Panel();
            this.ib_Zoomin = new IconButton();
            this.tb_Zoom = new HorizontalTrackBar();
            this.ib_Zoomout = new IconButton();
            this.m_panel_fitControl = new System.Windows.Forms.Panel();
            this.ib_FitControl = new IconButton();
            this.toolTip1 = new Dranefen.GUI.Components.ToolTip();
            this.m_panel_main.SuspendLayout();
            this.m_panel_fitControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panel_main
            // 
            this.m_panel_main.Controls.Add(this.ib_Zoomin);
            this.m_panel_main.Controls.Add(this.tb_Zoom);
            this.m_panel_main.Controls.Add(this.ib_Zoomout);
            this.m_panel_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_panel_main.Location = new System.Drawing.Point(0, 0);
            this.m_panel_main.Name = "m_panel_main";
            this.m_panel_main.Size = new System.Drawing.Size(188, 30);
            this.m_panel_main.TabIndex = 2;
            this.toolTip1.SetToolTip(this.m_panel_main, "");
            // 
            // ib_Zoomin
            // 
            this.ib_Zoomin.BaseColor = System.Drawing.Color.Empty;
            this.ib_Zoomin.Image = global::Dranefen.GUI.Resources.Zoom_In;
            this.ib_Zoomin.Location = new System.Drawing.Point(0, 3);
            this.ib_Zoomin.Name = "ib_Zoomin";
            this.ib_Zoomin.Size = new System.Drawing.Size(24, 24);
            this.ib_Zoomin.SkinPath = "Button";
            this.ib_Zoomin.TabIndex = 1;
            this.ib_Zoomin.Text = " ";
            this.ib_Zoomin.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.ib_Zoomin, "Zoom In");
            this.ib_Zoomin.Click += new System.EventHandler(this.ZoomIn_Click);
            // 
            // tb_Zoom
            // 
            this.tb_Zoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.tb_Zoom.BaseColor = System.Drawing.Color.Empty;
            this.tb_Zoom.CustomValues = null;
            this.tb_Zoom.ImageList = null;
            this.tb_Zoom.LineRulerThickness = 1;
            this.tb_Zoom.Location = new System.Drawing.Point(24, 2);
            this.tb_Zoom.Maximum = 400;
            this.tb_Zoom.Minimum = 25;
            this.tb_Zoom.Name = "tb_Zoom";
            this.tb_Zoom.Pushed = false;
            this.tb_Zoom.RulersColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.tb_Zoom.RulersType = Dranefen.GUI.TrackBarBase.RulerTypes.None;
            this.tb_Zoom.Size = new System.Drawing.Size(137, 26);
            this.tb_Zoom.TabIndex = 0;
            this.tb_Zoom.Text = " ";
            this.tb_Zoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.tb_Zoom, "Select Zoom");
            this.tb_Zoom.Value = 25;
            this.tb_Zoom.ValuesFormat = "{0} %";
            this.tb_Zoom.ValueChanged += new Dranefen.GUI.TrackBarBase.ValueChangedHandler(delegate(object sender, EventArgs e) { if (!m_ignoreEvents) this.ZoomableControl.Zoom = (float)(this.tb_Zoom.Value / 100.0f); });
            // 
            // ib_Zoomout
            // 
            this.ib_Zoomout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ib_Zoomout.BaseColor = System.Drawing.Color.Empty;
            this.ib_Zoomout.Image = Dranefen.GUI.Resources.Zoom_Out;
            this.ib_Zoomout.Location = new System.Drawing.Point(161, 3);
            this.ib_Zoomout.Name = "ib_Zoomout";
            this.ib_Zoomout.Size = new System.Drawing.Size(24, 24);
            this.ib_Zoomout.SkinPath = "Button";
            this.ib_Zoomout.TabIndex = 1;
            this.ib_Zoomout.Text = "     ";
            this.ib_Zoomout.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.ib_Zoomout, "Zoom Out");
            this.ib_Zoomout.Click += new System.EventHandler(this.ZoomOut_Click);
            // 
            // m_panel_fitControl
            // 
            this.m_panel_fitControl.Controls.Add(this.ib_FitControl);
            this.m_panel_fitControl.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_panel_fitControl.Location = new System.Drawing.Point(188, 0);
            this.m_panel_fitControl.Name = "m_panel_fitControl";
            this.m_panel_fitControl.Size = new System.Drawing.Size(24, 30);
            this.m_panel_fitControl.TabIndex = 3;
            this.toolTip1.SetToolTip(this.m_panel_fitControl, "");
            // 
            // ib_FitControl
            // 
            this.ib_FitControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ib_FitControl.BaseColor = System.Drawing.Color.Empty;
            this.ib_FitControl.Image = Dranefen.GUI.Resources.Zoom_Actual;
            this.ib_FitControl.Location = new System.Drawing.Point(0, 3);
            this.ib_FitControl.Name = "ib_FitControl";
            this.ib_FitControl.Size = new System.Drawing.Size(24, 24);
            this.ib_FitControl.SkinPath = "Button";
            this.ib_FitControl.TabIndex = 1;
            this.ib_FitControl.Text = "     ";
            this.ib_FitControl.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTip1.SetToolTip(this.ib_FitControl, "");
            this.ib_FitControl.Click += new System.EventHandler(this.FitControl_Click);
            // 
            // ZoomControlBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_panel_main);
            this.Controls.Add(this.m_panel_fitControl);
            this.Name = "ZoomControlBox";
            this.Size = new System.Drawing.Size(212, 30);
            this.toolTip1.SetToolTip(this, "");
            this.m_panel_main.ResumeLayout(false);
            this.m_panel_main.PerformLayout();
            this.m_panel_fitControl.ResumeLayout(false);
            this.m_panel_fitControl.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Methods (7)

        /// <summary>
        /// Subscribed in the ZoomableControl setter, so zoom changes made on the control itself,
        /// such as mouse-wheel zoom, reach the trackbar.
        /// </summary>
        private void m_ZoomableControl_ZoomChanged(object sender, EventArgs e)
        {
            // The cast truncates, so a zoom of 0.333 shows as 33.
            this.tb_Zoom.Value = (int)(this.ZoomableControl.Zoom * 100);
        }

        #endregion Methods

        #region Properties (6)
        /// <summary>
        /// Custom limits are zoom factors, not percentages: the defaults 1.0 and 4.0 become a
        /// trackbar range of 100 to 400.
        /// </summary>
        private float m_customMinimumValue = 1.0f;
        private float m_customMaximumValue = 4.0f;
        /// <summary>
        /// True means the next click of the fit button fits the whole content; false means it
        /// returns to actual size.
        /// </summary>
        private bool m_fitToControlStyle = true;

        /// <summary>
        /// Gets or sets a value indicating whether the zoom should be limited to the settings on the zoomable control associated with this control.
        /// </summary>
        [DefaultValue(true)]
        public bool LimitZoomAsControl
        {
            get { return m_resetvalue; }
            set
            {
                m_resetvalue = value;
                // Every setter that affects the range applies it right away instead of waiting for
                // layout.
                ResetValues();
            }
        }

        /// <summary>
        /// The <see cref="ZoomableControl">ZoomableControl</see> that is associated with this control.
        /// </summary>
        [DefaultValue(null)]
        public ZoomableControl ZoomableControl
        {
            get { return this.m_ZoomableControl; }
            set
            {
                // Null is ignored, so the current control stays attached and cannot be detached
                // this way.
                if (value == null) return;

                // Unsubscribes from the previous control before replacing it, so that control no
                // longer moves this trackbar.
                if (m_ZoomableControl != null)
                    this.ZoomableControl.ZoomChanged -= new System.EventHandler(m_ZoomableControl_ZoomChanged);
                this.m_ZoomableControl = value;
                this.m_ZoomableControl.ZoomChanged += new System.EventHandler(m_ZoomableControl_ZoomChanged);

                // Only the range is refreshed here; the trackbar value is not read from the new
                // control until it raises ZoomChanged or a button is clicked.
                ResetValues();
            }
        }

        /// <summary>
        /// If <value>LimitZoomAsControl</value> property is true,
        /// <see cref="MaximumZoom">MaximumZoom</see> and <see cref="MinimumZoom">MinimumZoom</see> in the <see cref="ZoomableControl">ZoomableControl</see> control are used as the range of zoom factors.
        /// If <value>LimitZoomAsControl</value> property is false,
        /// <see cref="CustomMaximumValue">CustomMaximumValue</see> and <see cref="CustomMinimumValue">CustomMinimumValue</see> are used as range of zoom factors.
        /// </summary>
        [DefaultValue(1.0f)]
        public float CustomMinimumValue
        {
            get { return m_customMinimumValue; }
            set
            {
                this.m_customMinimumValue = value;
                ResetValues();
            }
        }

        /// <summary>
        /// If <value>LimitZoomAsControl</value> property is true,
        /// <see cref="MaximumZoom">MaximumZoom</see> and <see cref="MinimumZoom">MinimumZoom</see> in the <see cref="ZoomableControl">ZoomableControl</see> control are used as the range of zoom factors.
        /// If <value>LimitZoomAsControl</value> property is false,
        /// <see cref="CustomMaximumValue">CustomMaximumValue</see> and <see cref="CustomMinimumValue">CustomMinimumValue</see> are used as range of zoom factors.
        /// </summary>
        [DefaultValue(4.0f)]
        public float CustomMaximumValue
        {
            get { return m_customMaximumValue; }
            set
            {
                this.m_customMaximumValue = value;
                ResetValues();
            }
        }

        /// <summary>
        /// Shows or hides the whole panel holding the fit button.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowFitControl
        {
            get { return this.m_panel_fitControl.Visible; }
            set { this.m_panel_fitControl.Visible = value; }
        }
        #endregion Properties

        #region Event Handlers (3)

        /// <summary>
        /// With a control whose MinimumZoom is 0.25 and MaximumZoom is 4, the trackbar range
        /// becomes 25 to 400.
        /// </summary>
        private void ResetValues()
        {
            // Guards any ValueChanged the trackbar may raise while its range changes, so the
            // control's zoom is left alone.
            m_ignoreEvents = true;

            // With no control attached, the custom values are used even when LimitZoomAsControl is
            // true.
            if (this.m_resetvalue && this.m_ZoomableControl != null)
            {
                this.tb_Zoom.Maximum = (int)(m_ZoomableControl.MaximumZoom * 100);
                this.tb_Zoom.Minimum = (int)(m_ZoomableControl.MinimumZoom * 100);
            }
            else
            {
                tb_Zoom.Maximum = (int)(CustomMaximumValue * 100);
                tb_Zoom.Minimum = (int)(CustomMinimumValue * 100);
            }
            m_ignoreEvents = false;
        }

        /// <summary>
        /// Adds one ZoomSteps to the control's zoom; the control's own setter may clamp the result.
        /// </summary>
        private void ZoomIn_Click(object sender, EventArgs e)
        {
            m_ignoreEvents = true;

            this.ZoomableControl.Zoom += m_ZoomableControl.ZoomSteps;
            // Reads the zoom back from the control instead of computing it, so a clamped result is
            // shown. Example: 3.9 + 0.25 clamped to 4 shows 400.
            this.tb_Zoom.Value = (int)(this.ZoomableControl.Zoom * 100);

            m_ignoreEvents = false;
        }

        private void ZoomOut_Click(object sender, EventArgs e)
        {
            m_ignoreEvents = true;

            // Subtracts one step; the control's setter keeps the result at or above its
            // MinimumZoom.
            this.ZoomableControl.Zoom -= m_ZoomableControl.ZoomSteps;
            this.tb_Zoom.Value = (int)(this.ZoomableControl.Zoom * 100);

            m_ignoreEvents = false;
        }

        /// <summary>
        /// Alternates each click between fitting the whole content and actual size. The tooltip and
        /// icon set here describe what the next click will do.
        /// </summary>
        private void FitControl_Click(object sender, EventArgs e)
        {
            m_ignoreEvents = true;
            if (this.m_fitToControlStyle == false)
            {
                toolTip1.SetToolTip(ib_FitControl, "Fit Picture To Control");
                ib_FitControl.Image = global::Dranefen.GUI.Resources.Zoom_Actual;
                this.ZoomableControl.Fit(AdvancedPictureBox.FitTypes.Actual);
            }
            else
            {
                toolTip1.SetToolTip(ib_FitControl, "Actual Size");
                ib_FitControl.Image = global::Dranefen.GUI.Resources.Zoom_Fit;
                this.ZoomableControl.Fit(AdvancedPictureBox.FitTypes.All);
            }
            // Copies the zoom chosen by Fit to the trackbar while events are still suppressed.
            tb_Zoom.Value = (int)(this.ZoomableControl.Zoom * 100);

            // The toggle flips only after fitting, so the next click does the other action.
            this.m_fitToControlStyle = !this.m_fitToControlStyle;
            m_ignoreEvents = false;
        }
        #endregion Event Handlers

        /// <summary>
        /// Resets the zoom to the <see cref="ZoomableControl.MinimumZoom">MinimumZoom</see> of the associated <see cref="ZoomableControl">ZoomableControl</see>.
        /// </summary>
        public void Reset()
        {
            // Sets only the trackbar; the control's zoom follows through the trackbar's
            // ValueChanged handler, because m_ignoreEvents is not raised here.
            this.tb_Zoom.Value = (int)(this.ZoomableControl.MinimumZoom * 100);
        }
    }
}
