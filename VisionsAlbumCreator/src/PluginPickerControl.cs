/*
 * Shows the enabled auto-designer plugins of one type and category as captioned preview images. It
 * also forwards clicks on those images to subscribers. LoadPlugins fills the flow panel once,
 * storing each plugin object in its image's Tag. The flow panel's click and double-click events
 * read that Tag back and wrap it in a PluginEventArgs. They raise it through two private delegate
 * fields. Callers attach to those fields with the Add and Remove methods, which update them with a
 * compare-and-swap loop.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;
using Dranefen.PluginServices;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

/// <summary>
/// Template group flow panel.  This used to display the list of available layouts.
/// </summary>
public sealed class PluginPickerControl : UserControl
{
    System.ComponentModel.IContainer components;
    Dranefen.GUI.ImagesFlowPanel layoutsFlowPanel;
    System.Windows.Forms.Label headingLabel;

    /// <summary>
    /// EventHandler for mouse clicks
    /// </summary>
    EventHandler<PluginEventArgs> MouseClick_EventHandler;

    /// <summary>
    /// EventHandler for mouse double clicks
    /// </summary>
    EventHandler<PluginEventArgs> MouseDoubleClick_EventHandler;

    /// <summary>
    /// The initialized variable.
    /// </summary>
    bool Initialized;

    /// <summary>
    /// Instantiates the object: PluginPickerControl
    /// </summary>
    public PluginPickerControl()
    {
        // Initialize components
        InitializeComponents();
    }

    /// <summary>
    /// Release used resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponents()
    {
        this.headingLabel = new System.Windows.Forms.Label();
        this.layoutsFlowPanel = new Dranefen.GUI.ImagesFlowPanel();
        ((System.ComponentModel.ISupportInitialize)(this.layoutsFlowPanel)).BeginInit();
        this.SuspendLayout();
        // 
        // headingLabel
        // 
        this.headingLabel.AutoEllipsis = true;
        this.headingLabel.Dock = System.Windows.Forms.DockStyle.Top;
        this.headingLabel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.headingLabel.ForeColor = System.Drawing.Color.FromArgb( 50, 50, 50 );
        this.headingLabel.Location = new System.Drawing.Point( 0, 0 );
        this.headingLabel.Name = "headingLabel";
        this.headingLabel.Size = new System.Drawing.Size(300, 20);
        this.headingLabel.TabIndex = 1;
        this.headingLabel.Text = "Templates";
        this.headingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // layoutsFlowPanel
        // 
        this.layoutsFlowPanel.AllowDragDrop = false;
        this.layoutsFlowPanel.AllowDragOutside = false;
        this.layoutsFlowPanel.AllowDropInside = false;
        this.layoutsFlowPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.layoutsFlowPanel.AutoHeight = true;
        this.layoutsFlowPanel.AutoHorizontalSpacing = true;
        this.layoutsFlowPanel.BaseColor = System.Drawing.Color.Gainsboro;
        this.layoutsFlowPanel.BaseColorType = Dranefen.GUI.SkinType.Custom;
        this.layoutsFlowPanel.DragStartDistance = new System.Drawing.Size(5, 5);
        this.layoutsFlowPanel.HorizontalSpacing = 63;
        this.layoutsFlowPanel.ImageBorderColor = System.Drawing.Color.Transparent;
        this.layoutsFlowPanel.ImageSize = new System.Drawing.Size(150, 125);
        this.layoutsFlowPanel.IncludeCaptionInSelection = true;
        this.layoutsFlowPanel.Location = new System.Drawing.Point( 3, 27 );
        this.layoutsFlowPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        this.layoutsFlowPanel.Name = "layoutsFlowPanel";
        this.layoutsFlowPanel.SelectionEnabled = false;
        this.layoutsFlowPanel.Size = new System.Drawing.Size(294, 121);
        this.layoutsFlowPanel.TabIndex = 0;
        this.layoutsFlowPanel.Text = "imagesFlowPanel1";
        this.layoutsFlowPanel.UsePaintedBorder = false;
        this.layoutsFlowPanel.VerticalSpacing = 2;
        // Both image events are forwarded as plugin events, so subscribers never see the flow
        // panel or GraphicImage directly.
        this.layoutsFlowPanel.ImageMouseDoubleClick += new Dranefen.GUI.ImagesFlowPanel.ImageMouseHandler(this.layoutsFlowPanel_ImageDoubleClick);
        this.layoutsFlowPanel.ImageMouseClick += new Dranefen.GUI.ImagesFlowPanel.ImageMouseHandler(this.layoutsFlowPanel_ImageClick);
        // 
        // PluginPickerControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.layoutsFlowPanel);
        this.Controls.Add(this.headingLabel);
        this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.Name = "TemplateGroupFlowPanel";
        this.Size = new System.Drawing.Size(300, 154);
        ((System.ComponentModel.ISupportInitialize)(this.layoutsFlowPanel)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Method to attach an EventHandler to the PluginClick event
    /// </summary>
    public void AddPluginClick(EventHandler<PluginEventArgs> e)
    {
        // Adds a handler without a lock. Delegates are immutable, so Combine builds a new delegate
        // from a snapshot of the field. CompareExchange stores it only if the field still equals
        // that snapshot. If another thread changed the field in between, CompareExchange returns
        // the newer value and the loop retries with it. If the field is null, Combine returns just
        // e.
        EventHandler<PluginEventArgs> eh = MouseClick_EventHandler;
        EventHandler<PluginEventArgs> eh_check;

        do
        {
            eh_check = eh;
            EventHandler<PluginEventArgs> eh_target = (EventHandler<PluginEventArgs>)
                Delegate.Combine(eh_check, e);
            // A return value equal to eh_check means the swap happened and the loop ends.
            eh = System.Threading.Interlocked.CompareExchange<EventHandler<PluginEventArgs>>(ref MouseClick_EventHandler, eh_target, eh_check);
        }
        while (eh != eh_check);
    }

    /// <summary>
    /// Method to detach an EventHandler from the PluginClick event
    /// </summary>
    public void RemovePluginClick(EventHandler<PluginEventArgs> e)
    {
        // Same compare-and-swap loop as AddPluginClick, using Delegate.Remove. That removes the
        // last matching occurrence of e. It leaves the field unchanged when e was never added, and
        // sets it to null when e was the only handler.
        EventHandler<PluginEventArgs> eh = MouseClick_EventHandler;
        EventHandler<PluginEventArgs> eh_check;

        do
        {
            eh_check = eh;
            EventHandler<PluginEventArgs> eh_target = (EventHandler<PluginEventArgs>)
                Delegate.Remove(eh_check, e);
            eh = System.Threading.Interlocked.CompareExchange<EventHandler<PluginEventArgs>>(ref MouseClick_EventHandler, eh_target, eh_check);
        }
        while (eh != eh_check);
    }

    void OnMouseClick(object sender, PluginEventArgs e)
    {
        // The null check skips raising when nothing is subscribed; otherwise handlers run in the
        // order they were added.
        if (MouseClick_EventHandler != null)
        {
            MouseClick_EventHandler(sender, e);
        }
    }

    /// <summary>
    /// Method to attach an EventHandler to the PluginDoubleClick event
    /// </summary>
    public void AddPluginDoubleClick(EventHandler<PluginEventArgs> e)
    {
        // Same lock-free add as AddPluginClick, targeting the double-click field.
        EventHandler<PluginEventArgs> eh = MouseDoubleClick_EventHandler;
        EventHandler<PluginEventArgs> eh_check;

        do
        {
            eh_check = eh;
            EventHandler<PluginEventArgs> eh_target = (EventHandler<PluginEventArgs>)
                Delegate.Combine(eh_check, e);
            eh = System.Threading.Interlocked.CompareExchange<EventHandler<PluginEventArgs>>(ref MouseDoubleClick_EventHandler, eh_target, eh_check);
        }
        while (eh != eh_check);
    }

    /// <summary>
    /// Method to detach an EventHandler from the PluginDoubleClick event
    /// </summary>
    public void RemovePluginDoubleClick(EventHandler<PluginEventArgs> e)
    {
        // Same lock-free removal as RemovePluginClick, targeting the double-click field.
        EventHandler<PluginEventArgs> eh = MouseDoubleClick_EventHandler;
        EventHandler<PluginEventArgs> eh_check;

        do
        {
            eh_check = eh;
            EventHandler<PluginEventArgs> eh_target = (EventHandler<PluginEventArgs>)
                Delegate.Remove(eh_check, e);
            eh = System.Threading.Interlocked.CompareExchange<EventHandler<PluginEventArgs>>(ref MouseDoubleClick_EventHandler, eh_target, eh_check);
        }
        while (eh != eh_check);
    }

    void OnMouseDoubleClick(object sender, PluginEventArgs e)
    {
        // Does nothing when no double-click handler is attached.
        if (MouseDoubleClick_EventHandler != null)
        {
            MouseDoubleClick_EventHandler(sender, e);
        }
    }

    private void layoutsFlowPanel_ImageDoubleClick(object sender, ImageMouseEventArgs e)
    {
        // The sender passed on is this control, not the flow panel. Because of the "as" cast, an
        // image whose Tag is not an AutoDesignerPluginBase yields event args holding null.
        OnMouseDoubleClick(
            this,
            new PluginEventArgs(
            (e.Image.Tag as AutoDesignerPluginBase)
            ));
    }

    private void layoutsFlowPanel_ImageClick(object sender, ImageMouseEventArgs e)
    {
        // Mirrors the double-click path for single clicks.
        OnMouseClick(
            this,
            new PluginEventArgs(
            (e.Image.Tag as AutoDesignerPluginBase)
            ));
    }

    /// <summary>
    /// Loads the availables templates.
    /// </summary>
    /// <param name="pluginMainType">The plugin type to load</param>
    /// <param name="mainCategory">The title of the templates to display</param>
    public void LoadPlugins(string pluginMainType, string mainCategory)
    {
        // Runs only once per control, so a later call with a different type or category leaves the
        // first heading and images in place. A plugin is shown only if it is enabled and its Type
        // and Category equal the arguments exactly, as case-sensitive string comparisons. A plugin
        // with no preview image gets the shared 24-pixel resource bitmap instead. Each image's
        // caption is the plugin's Title, and its Tag is the plugin itself, which the click
        // handlers read back.
        if (!Initialized)
        {
            // Clear existing images
            layoutsFlowPanel.Images.Clear(true);

            // Set title
            headingLabel.Text = mainCategory;

            // Iterate all plugin controllers.
            foreach (AutoDesignerPluginController apc in PluginsManager.AutoDesignerPlugins)
            {
                // Check if enabled.
                if (apc.Enabled)
                {
                    // Get plugin instance.
                    AutoDesignerPluginBase adpb = apc.Instance;

                    // Check if the plugin is the one we want
                    if (adpb.Type == pluginMainType && adpb.Category == mainCategory)
                    {
                        // Custom layout images
                        Bitmap image =
                            adpb.PreviewImage != null ?
                            adpb.PreviewImage : ResourceImages.GetBitmap24();

                        // Create image
                        GraphicImage gi = new GraphicImage(layoutsFlowPanel, image);

                        // Set image caption
                        gi.Caption = adpb.Title;

                        // Set image tag
                        gi.Tag = adpb;

                        // Add image
                        layoutsFlowPanel.Images.Add(gi);
                    }
                }
            }

            // Set even when no plugin matched, so an empty result is also final for this instance.
            Initialized = true;
        }
    }
    
    /// <summary>
    /// Returns the number of templates in the group.
    /// </summary>
    public int ImageCount()
    {
        // Returns 0 before LoadPlugins has run or when no enabled plugin matched the requested
        // type and category.
        return layoutsFlowPanel.Images.Count;
    }
}
