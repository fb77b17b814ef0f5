using System.Collections.Generic;
using Dranefen.PluginsInterface.AutoDesigner;

namespace VisionsAlbumCreator
{
	/// <summary>
	/// Rendered layers of the pages, kept by layer and the scale they were rendered at, so a page
	/// rendered again reuses the layers that did not change.
	/// </summary>
	internal sealed class PageLayerCache
	{

		private Dictionary<LayerKey, TargetSurface> surfaces
			= new Dictionary<LayerKey, TargetSurface>();

		/// <summary>
		/// Tells whether the layer is kept at this scale.
		/// </summary>
		public bool Contains(Layer layer, double scale)
		{
				return surfaces.ContainsKey(new LayerKey(layer, scale));
		}

		/// <summary>
		/// Returns the layer kept at this scale, or null.
		/// </summary>
		public TargetSurface Get(Layer layer, double scale)
		{
				TargetSurface surface;
				surfaces.TryGetValue(new LayerKey(layer, scale), out surface);
				return surface;
		}

		/// <summary>
		/// Keeps the layer rendered at this scale, replacing an older one.
		/// </summary>
		public void Put(Layer layer, double scale, TargetSurface surface)
		{
				surfaces[new LayerKey(layer, scale)] = surface;
		}

		/// <summary>
		/// Drops every kept rendering of the layer, at any scale.
		/// </summary>
		public void Remove(Layer layer)
		{
				List<LayerKey> staleKeys = new List<LayerKey>();
				foreach (LayerKey key in surfaces.Keys) {
						if (ReferenceEquals(key.GetLayer(), layer)) {
								staleKeys.Add(key);
						}
				}
				foreach (LayerKey key in staleKeys) {
						surfaces.Remove(key);
				}
		}

		/// <summary>
		/// Drops everything kept.
		/// </summary>
		public void Clear()
		{
				surfaces.Clear();
		}
	}
}
