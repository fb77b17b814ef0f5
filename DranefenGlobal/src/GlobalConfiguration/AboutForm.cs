/*
 * Shows a fixed about dialog whose two links open through MainApplication.OpenLink when clicked.
 * Both links share one context menu; its items get the URL from the menu's SourceControl through
 * GetLinkUrl, then open it or copy it to the clipboard. The OK button closes the form, and
 * GetReturnValue then gives the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Panel = System.Windows.Forms.Panel;

namespace GlobalConfiguration
{
	internal sealed class AboutForm : SkinnedForm
	{
		private IContainer components;
		private Label lblHomepage;
		private LinkLabel linkBitcoin;
		private Label lblPleaseDonate;
		private Dranefen.GUI.Button OkButton;
		private Label lblWalletVersion;
		private Panel topPanel;
		private LinkLabel linkDevelopment;
		private ContextMenuStrip linkContext;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem copyLinkToolStripMenuItem;

		/// <summary>
		/// Starts as OK and nothing sets another value, so closing the dialog by any route reports
		/// OK.
		/// </summary>
		OKCancel ReturnValue = OKCancel.OK;
		
		public AboutForm()
		{
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// The container owns linkContext, so this also disposes the shared link menu.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblHomepage = new System.Windows.Forms.Label();
			this.lblPleaseDonate = new System.Windows.Forms.Label();
			this.linkBitcoin = new System.Windows.Forms.LinkLabel();
			this.linkContext = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.linkDevelopment = new System.Windows.Forms.LinkLabel();
			this.lblWalletVersion = new System.Windows.Forms.Label();
			this.topPanel = new System.Windows.Forms.Panel();
			this.OkButton = new Dranefen.GUI.Button();
			this.ContainerPanel.SuspendLayout();
			this.linkContext.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.SuspendLayout();
			this.ContainerPanel.Controls.Add(this.OkButton);
			this.ContainerPanel.Controls.Add(this.lblWalletVersion);
			this.ContainerPanel.Controls.Add(this.topPanel);
			this.ContainerPanel.Controls.Add(this.lblHomepage);
			this.ContainerPanel.Controls.Add(this.lblPleaseDonate);
			this.ContainerPanel.Size = new System.Drawing.Size(474, 177);
			this.lblHomepage.Dock = DockStyle.Top;
			this.lblHomepage.Location = new System.Drawing.Point(0, 30);
			this.lblHomepage.Name = "lblHomepage";
			this.lblHomepage.Size = new System.Drawing.Size(474, 39);
			this.lblHomepage.TabIndex = 0;
			this.lblHomepage.Text = "Copyright: 2009 - 2014 BitcoinTalk.org Team\nLicensed under Modified GPLv3/AGPLv3 (GUI only)\n";
			this.lblPleaseDonate.Dock = DockStyle.Top;
			this.lblPleaseDonate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.lblPleaseDonate.Location = new System.Drawing.Point(0, 0);
			this.lblPleaseDonate.Name = "lblPleaseDonate";
			this.lblPleaseDonate.Size = new System.Drawing.Size(474, 30);
			this.lblPleaseDonate.TabIndex = 1;
			this.lblPleaseDonate.Text = "ElveRo";
			this.lblPleaseDonate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkBitcoin.AutoSize = true;
			this.linkBitcoin.ContextMenuStrip = this.linkContext;
			this.linkBitcoin.Location = new System.Drawing.Point(12, 11);
			this.linkBitcoin.Name = "linkBitcoin";
			this.linkBitcoin.Size = new System.Drawing.Size(152, 13);
			this.linkBitcoin.TabIndex = 2;
			linkBitcoin.TabStop = true;
			this.linkBitcoin.Text = "http://www.elvero.org";
			linkBitcoin.LinkClicked += (object sender, LinkLabelLinkClickedEventArgs e) => {
				string url = GetLinkUrl(sender);
				Dranefen.Global.MainApplication.OpenLink(url, this);
			};
			this.linkContext.Items.AddRange(new ToolStripItem[]
			                                {
			                                	this.copyToolStripMenuItem,
			                                	this.copyLinkToolStripMenuItem
			                                });
			this.linkContext.Name = "linkContext";
			this.linkContext.Size = new System.Drawing.Size(238, 48);
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
			this.copyToolStripMenuItem.Text = "Open Link";
			this.copyToolStripMenuItem.Click += copyBitcoinLink;
			this.copyLinkToolStripMenuItem.Name = "copyLinkToolStripMenuItem";
			this.copyLinkToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
			this.copyLinkToolStripMenuItem.Text = "Copy Link";
			this.copyLinkToolStripMenuItem.Click += copyDevLink;
			this.linkDevelopment.AutoSize = true;
			this.linkDevelopment.ContextMenuStrip = this.linkContext;
			this.linkDevelopment.Location = new System.Drawing.Point(12, 35);
			this.linkDevelopment.Name = "linkDevelopment";
			this.linkDevelopment.Size = new System.Drawing.Size(147, 13);
			this.linkDevelopment.TabIndex = 3;
			linkDevelopment.TabStop = true;
			this.linkDevelopment.Text = "https://github.com/elvero";
			linkDevelopment.LinkClicked += (object sender, LinkLabelLinkClickedEventArgs e) => {
				string url = GetLinkUrl(sender);
				Dranefen.Global.MainApplication.OpenLink(url, this);
			};
			this.lblWalletVersion.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblWalletVersion.Location = new System.Drawing.Point(0, 128);
			this.lblWalletVersion.Name = "lblWalletVersion";
			this.lblWalletVersion.Size = new System.Drawing.Size(474, 19);
			this.lblWalletVersion.TabIndex = 4;
			this.lblWalletVersion.Text = "Version 0.9.4.1 | Core: 0.9.4.1";
			this.topPanel.Controls.Add(this.linkBitcoin);
			this.topPanel.Controls.Add(this.linkDevelopment);
			this.topPanel.Dock = DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 69);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new System.Drawing.Size(474, 59);
			this.topPanel.TabIndex = 5;
			this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButton.BaseColor = System.Drawing.Color.FromArgb(20, 20, 20);
			this.OkButton.Image = null;
			this.OkButton.Location = new System.Drawing.Point(387, 151);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(80, 21);
			this.OkButton.SkinPath = "ui_common/if_button/z_if_z_01_if_02/if_z_01_if_02";
			this.OkButton.TabIndex = 6;
			this.OkButton.Text = "OK";
			this.OkButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			OkButton.Click += (object sender, EventArgs e) => {
				this.ReturnValue = OKCancel.OK;
				base.Close();
			};
			base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CanSize = false;
			base.ClientSize = new System.Drawing.Size(484, 209);
			this.MaximumSize = new System.Drawing.Size(1290, 745);
			this.MinimumSize = new System.Drawing.Size(100, 46);
			base.Name = "AboutForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ElveRo";
			base.Controls.SetChildIndex(this.ContainerPanel, 0);
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			this.linkContext.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			base.ResumeLayout(false);
		}
		
		/// <summary>
		/// The URLs come from here, not from each link's Text, so a changed address must be edited
		/// both here and in InitializeComponent.
		/// </summary>
		private string GetLinkUrl(object sender)
		{
			// Any other sender, including a null SourceControl, maps to the development URL.
			if (sender == linkBitcoin) {
				return "http://www.elvero.org";
			} else {
				return "https://github.com/elvero";
			}
		}
		
		/// <summary>
		/// The Open Link menu item is wired to this method, so it opens the link the menu was shown
		/// on rather than copying it.
		/// </summary>
		private void copyBitcoinLink(object sender, EventArgs e)
		{
			string url = GetLinkUrl(linkContext.SourceControl);
			Dranefen.Global.MainApplication.OpenLink(url, this);
		}
		
		private void copyDevLink(object sender, EventArgs e)
		{
			// SourceControl is whichever link opened the shared menu, so one menu serves both
			// links.
			string url = GetLinkUrl(linkContext.SourceControl);
			System.Windows.Forms.Clipboard.SetText(url);
		}

		public OKCancel GetReturnValue()
		{
			return ReturnValue;
		}
	}
}
