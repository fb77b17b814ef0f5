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
		public bool ob(Layer h, double w)
		{
				return surfaces.ContainsKey(new LayerKey(h, w));
		}

		/// <summary>
		/// Returns the layer kept at this scale, or null.
		/// </summary>
		public TargetSurface bjm(Layer h, double w)
		{
				TargetSurface x;
				surfaces.TryGetValue(new LayerKey(h, w), out x);
				return x;
		}

		/// <summary>
		/// Keeps the layer rendered at this scale, replacing an older one.
		/// </summary>
		public void ob(Layer h, double w, TargetSurface x)
		{
				surfaces[new LayerKey(h, w)] = x;
		}

		/// <summary>
		/// Drops every kept rendering of the layer, at any scale.
		/// </summary>
		public void Remove(Layer h)
		{
				List<LayerKey> x = new List<LayerKey>();
				foreach (LayerKey y in surfaces.Keys) {
						if (ReferenceEquals(y.GetLayer(), h)) {
								x.Add(y);
						}
				}
				foreach (LayerKey y in x) {
						surfaces.Remove(y);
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
