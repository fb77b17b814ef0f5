using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Dranefen.Imaging;

namespace Dranefen.GUI
{
    partial class AdvancedColorPicker
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Control Variables
        private ColorPicker hueSelection;
        private ColorPicker colorSelectionPalette;
        private Panel colorSelectionWindow;
        private Panel hueSelectionWindow;
        private NumericUpDown nuHue;
        private Label labelHue;
        private NumericUpDown nuSaturation;
        private Label labelSaturation;
        private NumericUpDown nuValue;
        private Label labelValue;
        private NumericUpDown nuRed;
        private NumericUpDown nuGreen;
        private NumericUpDown nuBlue;
        private TextBox txtName;
        private Label labelName;
        private Panel drawPreview;
        private Label label1;
        private Label label2;
        private Label label4;
        private Label label3;
        private Label label6;
        private Label label7;
        private NumericUpDown nuTransparency;
        private Label labelTransparency;
        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.nuHue = new System.Windows.Forms.NumericUpDown();
            this.labelHue = new System.Windows.Forms.Label();
            this.nuSaturation = new System.Windows.Forms.NumericUpDown();
            this.labelSaturation = new System.Windows.Forms.Label();
            this.nuValue = new System.Windows.Forms.NumericUpDown();
            this.labelValue = new System.Windows.Forms.Label();
            this.nuRed = new System.Windows.Forms.NumericUpDown();
            this.nuGreen = new System.Windows.Forms.NumericUpDown();
            this.nuBlue = new System.Windows.Forms.NumericUpDown();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.nuTransparency = new System.Windows.Forms.NumericUpDown();
            this.labelTransparency = new System.Windows.Forms.Label();
            this.drawPreview = new Dranefen.GUI.Panel();
            this.hueSelectionWindow = new Dranefen.GUI.Panel();
            this.hueSelection = new Dranefen.GUI.ColorPicker();
            this.colorSelectionWindow = new Dranefen.GUI.Panel();
            this.colorSelectionPalette = new Dranefen.GUI.ColorPicker();
            ((System.ComponentModel.ISupportInitialize)(this.nuHue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuSaturation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuGreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuBlue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuTransparency)).BeginInit();
            this.hueSelectionWindow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hueSelection)).BeginInit();
            this.colorSelectionWindow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorSelectionPalette)).BeginInit();
            this.SuspendLayout();
            // 
            // nuHue
            // 
            this.nuHue.Location = new System.Drawing.Point(325, 191);
            this.nuHue.Maximum = new decimal(new int[] {
            359,
            0,
            0,
            0});
            this.nuHue.Name = "nuHue";
            this.nuHue.Size = new System.Drawing.Size(42, 20);
            this.nuHue.TabIndex = 5;
            this.nuHue.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuHue.ValueChanged += new System.EventHandler(this.SlidersChanged);
            // 
            // labelHue
            // 
            this.labelHue.AutoSize = true;
            this.labelHue.Location = new System.Drawing.Point(366, 193);
            this.labelHue.Name = "labelHue";
            this.labelHue.Size = new System.Drawing.Size(11, 13);
            this.labelHue.TabIndex = 6;
            this.labelHue.Text = "°";
            // 
            // nuSaturation
            // 
            this.nuSaturation.Location = new System.Drawing.Point(325, 212);
            this.nuSaturation.Name = "nuSaturation";
            this.nuSaturation.Size = new System.Drawing.Size(42, 20);
            this.nuSaturation.TabIndex = 6;
            this.nuSaturation.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nuSaturation.ValueChanged += new System.EventHandler(this.SlidersChanged);
            // 
            // labelSaturation
            // 
            this.labelSaturation.AutoSize = true;
            this.labelSaturation.Location = new System.Drawing.Point(366, 214);
            this.labelSaturation.Name = "labelSaturation";
            this.labelSaturation.Size = new System.Drawing.Size(15, 13);
            this.labelSaturation.TabIndex = 6;
            this.labelSaturation.Text = "%";
            // 
            // nuValue
            // 
            this.nuValue.Location = new System.Drawing.Point(325, 233);
            this.nuValue.Name = "nuValue";
            this.nuValue.Size = new System.Drawing.Size(42, 20);
            this.nuValue.TabIndex = 7;
            this.nuValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nuValue.ValueChanged += new System.EventHandler(this.SlidersChanged);
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(366, 235);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(15, 13);
            this.labelValue.TabIndex = 6;
            this.labelValue.Text = "%";
            // 
            // nuRed
            // 
            this.nuRed.Location = new System.Drawing.Point(325, 100);
            this.nuRed.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuRed.Name = "nuRed";
            this.nuRed.Size = new System.Drawing.Size(42, 20);
            this.nuRed.TabIndex = 1;
            this.nuRed.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuRed.ValueChanged += new System.EventHandler(this.RedChanged);
            // 
            // nuGreen
            // 
            this.nuGreen.Location = new System.Drawing.Point(325, 121);
            this.nuGreen.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuGreen.Name = "nuGreen";
            this.nuGreen.Size = new System.Drawing.Size(42, 20);
            this.nuGreen.TabIndex = 2;
            this.nuGreen.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuGreen.ValueChanged += new System.EventHandler(this.RedChanged);
            // 
            // nuBlue
            // 
            this.nuBlue.Location = new System.Drawing.Point(325, 142);
            this.nuBlue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuBlue.Name = "nuBlue";
            this.nuBlue.Size = new System.Drawing.Size(42, 20);
            this.nuBlue.TabIndex = 3;
            this.nuBlue.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuBlue.ValueChanged += new System.EventHandler(this.RedChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(281, 74);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(86, 20);
            this.txtName.TabIndex = 0;
            this.txtName.TextChanged += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                if (blockEvents) return;
                int val;
                string name = this.txtName.Text;
                try
                {
                    val = int.Parse(name, NumberStyles.HexNumber);
                    if (allowTransparency)
                        SelectColor(Color.FromArgb(val));
                    else
                        SelectColor(Color.FromArgb(255, Color.FromArgb(val)));
                    this.UpdateNumericAndCrossHair();
                    this.UpdateSliders();
                    this.SelectColorfromcrossHair();
                }
                catch { }
            });
            this.txtName.Leave += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                this.UpdateStringText();
            });
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(267, 77);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(14, 13);
            this.labelName.TabIndex = 9;
            this.labelName.Text = "#";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(267, 102);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Red:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(267, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Green:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(267, 144);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(28, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Blue:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(267, 193);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(27, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Hue:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(267, 214);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Saturation:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(267, 235);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Brightness:";
            // 
            // nuTransparency
            // 
            this.nuTransparency.Location = new System.Drawing.Point(325, 163);
            this.nuTransparency.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuTransparency.Name = "nuTransparency";
            this.nuTransparency.Size = new System.Drawing.Size(42, 20);
            this.nuTransparency.TabIndex = 4;
            this.nuTransparency.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nuTransparency.ValueChanged += new System.EventHandler(this.RedChanged);
            // 
            // labelTransparency
            // 
            this.labelTransparency.AutoSize = true;
            this.labelTransparency.Location = new System.Drawing.Point(267, 165);
            this.labelTransparency.Name = "labelTransparency";
            this.labelTransparency.Size = new System.Drawing.Size(34, 13);
            this.labelTransparency.TabIndex = 11;
            this.labelTransparency.Text = "Alpha:";
            // 
            // drawPreview
            // 
            this.drawPreview.BaseColor = System.Drawing.Color.White;
            this.drawPreview.BaseColorType = Dranefen.GUI.SkinType.Custom;
            this.drawPreview.Location = new System.Drawing.Point(267, 0);
            this.drawPreview.Name = "drawPreview";
            this.drawPreview.Size = new System.Drawing.Size(104, 60);
            this.drawPreview.TabIndex = 8;
            this.drawPreview.TabStop = false;
            this.drawPreview.Text = "panel5";
            this.drawPreview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.drawPreview.Paint += new System.Windows.Forms.PaintEventHandler(delegate(object sender, PaintEventArgs e)
            {
                int half = this.drawPreview.ClientRectangle.Width / 2;

                if (this.color.A < 255 || this.originalColor.A < 255)
                {
                    e.Graphics.FillRectangle(TransparentBackground, this.drawPreview.ClientRectangle);
                }

                SolidBrush sb_now = new SolidBrush(this.color);
                SolidBrush sb_orig = new SolidBrush(originalColor);

                e.Graphics.FillRectangle(sb_now, new Rectangle(0, 0, half, this.drawPreview.ClientRectangle.Height));
                e.Graphics.FillRectangle(sb_orig, new Rectangle(half, 0, this.drawPreview.ClientRectangle.Width - half, this.drawPreview.ClientRectangle.Height));
                sb_now.Dispose();
                sb_orig.Dispose();
            });
            this.drawPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
            {
                this.Color = originalColor;
            });
            // 
            // hueSelectionWindow
            // 
            this.hueSelectionWindow.BaseColor = System.Drawing.Color.White;
            this.hueSelectionWindow.BaseColorType = Dranefen.GUI.SkinType.Custom;
            this.hueSelectionWindow.Controls.Add(this.hueSelection);
            this.hueSelectionWindow.Location = new System.Drawing.Point(0, 266);
            this.hueSelectionWindow.Name = "hueSelectionWindow";
            this.hueSelectionWindow.Size = new System.Drawing.Size(266, 30);
            this.hueSelectionWindow.TabIndex = 3;
            this.hueSelectionWindow.TabStop = false;
            this.hueSelectionWindow.Text = "panel3";
            this.hueSelectionWindow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // hueSelection
            // 
            this.hueSelection.CustomPalette = null;
            this.hueSelection.Location = new System.Drawing.Point(0, 0);
            this.hueSelection.Name = "hueSelection";
            this.hueSelection.PickerType = Dranefen.GUI.ColorPicker.PickerTypes.Line;
            this.hueSelection.Size = new System.Drawing.Size(256, 20);
            this.hueSelection.TabIndex = 0;
            this.hueSelection.TabStop = false;
            this.hueSelection.Text = "colorPicker2";
            this.hueSelection.PickedLocationChanged += new ColorPicker.EventHandler(delegate(object sender, EventArgs e)
            {
                if (blockEvents)
                    return;
                float newHue = (this.hueSelection.PickedLocation.X / 256f) * 360f;
                SelectColor(Color.FromArgb((int)nuTransparency.Value, ImagingHelpers.SetHue(color, newHue)));
                blockEvents = true;
                this.nuHue.Value = (int)Math.Round(newHue);
                blockEvents = false;
                this.UpdateNumericAndCrossHair();
                UpdateStringText();
                UpdatePalette();
            });
            // 
            // colorSelectionWindow
            // 
            this.colorSelectionWindow.BaseColor = System.Drawing.Color.White;
            this.colorSelectionWindow.BaseColorType = Dranefen.GUI.SkinType.Custom;
            this.colorSelectionWindow.Controls.Add(this.colorSelectionPalette);
            this.colorSelectionWindow.Location = new System.Drawing.Point(0, 0);
            this.colorSelectionWindow.Name = "colorSelectionWindow";
            this.colorSelectionWindow.Size = new System.Drawing.Size(266, 266);
            this.colorSelectionWindow.TabIndex = 2;
            this.colorSelectionWindow.TabStop = false;
            this.colorSelectionWindow.Text = "panel2";
            this.colorSelectionWindow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // colorSelectionPalette
            // 
            this.colorSelectionPalette.CustomPalette = null;
            this.colorSelectionPalette.Location = new System.Drawing.Point(0, 0);
            this.colorSelectionPalette.Name = "colorSelectionPalette";
            this.colorSelectionPalette.Size = new System.Drawing.Size(256, 256);
            this.colorSelectionPalette.TabIndex = 0;
            this.colorSelectionPalette.TabStop = false;
            this.colorSelectionPalette.Text = "colorPicker1";
            this.colorSelectionPalette.PickedLocationChanged += new ColorPicker.EventHandler(delegate(object sender, EventArgs e)
            {
                if (blockEvents)
                    return;
                SelectColor(Color.FromArgb((int)nuTransparency.Value, colorSelectionPalette.PickedColor));
                UpdateNumericAndCrossHair();
                UpdateStringText();
                UpdateSliders(false);
            });
            // 
            // AdvancedColorPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelTransparency);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.drawPreview);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.nuTransparency);
            this.Controls.Add(this.nuBlue);
            this.Controls.Add(this.nuValue);
            this.Controls.Add(this.nuGreen);
            this.Controls.Add(this.nuSaturation);
            this.Controls.Add(this.nuRed);
            this.Controls.Add(this.nuHue);
            this.Controls.Add(this.hueSelectionWindow);
            this.Controls.Add(this.colorSelectionWindow);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelSaturation);
            this.Controls.Add(this.labelHue);
            this.Name = "AdvancedColorPicker";
            this.Size = new System.Drawing.Size(386, 299);
            ((System.ComponentModel.ISupportInitialize)(this.nuHue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuSaturation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuGreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuBlue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nuTransparency)).EndInit();
            this.hueSelectionWindow.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hueSelection)).EndInit();
            this.colorSelectionWindow.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.colorSelectionPalette)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
