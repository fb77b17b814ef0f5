using System;
using System.Drawing;
using Dranefen.GUI;
using Dranefen.PluginsInterface.AutoDesigner;
using VisionsAlbumCreator;

/// <summary>
/// The zoomable canvas of the designer: shows the page being edited, lets the user pick one of its
/// layers on it, and applies layers to the page.
/// </summary>
internal sealed class Applicator : ZoomableControl
{
    private readonly SelectionOverlay overlay;
    private readonly Dranefen.GUI.Controls.ControlsList items;
    private Layer appliedLayer;

    /// <summary>
    /// Occurs when a layer is applied to the page.
    /// </summary>
    public event EventHandler LayerApplied;

    /// <summary>
    /// Occurs when the user picks another layer on the page.
    /// </summary>
    public event EventHandler SelectedLayerChanged;

    public override event EventHandler ZoomChanged
    {
        add { overlay.ZoomChanged += value; }
        remove { overlay.ZoomChanged -= value; }
    }

    public Applicator()
    {
        items = new Dranefen.GUI.Controls.ControlsList();
        overlay = new SelectionOverlay();
        overlay.Dock = System.Windows.Forms.DockStyle.Fill;
        overlay.SetControls(items);
        overlay.SetShowSelection(true);
        overlay.AddSelectionChanged(delegate(object sender, EventArgs e)
        {
            if (SelectedLayerChanged != null)
            {
                SelectedLayerChanged(this, EventArgs.Empty);
            }
        });
        Controls.Add(overlay);
    }

    /// <summary>
    /// Shows the page image; the areas of its layers become selectable.
    /// </summary>
    /// <param name="image">the rendered page, or null to show nothing</param>
    /// <param name="layers">the layers of the page with their areas in image coordinates</param>
    public void ShowPage(Bitmap image, LayerArea[] layers)
    {
        overlay.SetSelectedItem(null);
        items.Controls.Clear();
        if (layers != null)
        {
            foreach (LayerArea area in layers)
            {
                SelectionItem item = new SelectionItem(area.Bounds, area.Layer.MetaData.Title, area.Layer.MetaData.Category);
                item.Tag = area.Layer;
                items.Controls.Add(item);
            }
        }
        overlay.Image = image;
        overlay.Invalidate();
    }

    /// <summary>
    /// The layer picked on the page, or null.
    /// </summary>
    public Layer SelectedLayer
    {
        get
        {
            SelectionItem item = overlay.GetSelectedItem();
            return item == null ? null : item.Tag as Layer;
        }
    }

    /// <summary>
    /// The layer applied last, or null.
    /// </summary>
    public Layer AppliedLayer
    {
        get { return appliedLayer; }
    }

    /// <summary>
    /// Makes the layer visible on the page and tells the designer to render it.
    /// </summary>
    public void ApplyLayer(Layer layer)
    {
        layer.Visible = true;
        appliedLayer = layer;
        if (LayerApplied != null)
        {
            LayerApplied(this, EventArgs.Empty);
        }
    }

    public override float MaximumZoom
    {
        get { return overlay.MaximumZoom; }
        set { overlay.MaximumZoom = value; }
    }

    public override float MinimumZoom
    {
        get { return overlay.MinimumZoom; }
        set { overlay.MinimumZoom = value; }
    }

    public override float Zoom
    {
        get { return overlay.Zoom; }
        set { overlay.Zoom = value; }
    }

    public override float ZoomSteps
    {
        get { return overlay.ZoomSteps; }
        set { overlay.ZoomSteps = value; }
    }

    public override void Fit(AdvancedPictureBox.FitTypes fitType)
    {
        overlay.Fit(fitType);
    }

    /// <summary>
    /// A layer of the page and the area it covers in image coordinates.
    /// </summary>
    public sealed class LayerArea
    {
        public readonly Layer Layer;
        public readonly Rectangle Bounds;

        public LayerArea(Layer layer, Rectangle bounds)
        {
            Layer = layer;
            Bounds = bounds;
        }
    }

    /// <summary>
    /// A saved configuration of a layer that can be applied to it again.
    /// </summary>
    public sealed class LayerPreset
    {
        public readonly string Title;
        public readonly ItemConfiguration Configuration;

        public LayerPreset(string title, ItemConfiguration configuration)
        {
            Title = title;
            Configuration = configuration;
        }
    }
}
