using System;
using System.Collections.Generic;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Provides a container for <see cref="Layer"/> objects.
	/// </summary>
	public class LayersContainer : IEnumerable<KeyValuePair<string, Layer>>
	{
		/// <summary>
		/// Adds a layer to the container with the given <see cref="Layer.MetaData"/> and <see cref="Layer.Item"/>,
		/// leaving default values for other properties (not configurable but visible).
		/// </summary>
		/// <param name="layerMetaData">The layer meta-data.</param>
		/// <param name="metaData">The value of the <see cref="Layer.Item"/> property.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="layerMetaData"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="metaData"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentException">An object with the same key for <paramref name="layerMetaData"/> already exists in the container.</exception>
		public void Add(LayerMeta layerMetaData, Item metaData)
		{
			// This passes true for visibility and null for both blending and dependencies. The
			// seven-argument overload then sends the null through the params array as a null
			// Layer[].
			Add(layerMetaData, metaData, null, false, true, null, null);
		}

		/// <summary>
		/// Adds a layer to the container with the given <see cref="Layer.MetaData"/> and <see cref="Layer.Item"/>,
		/// leaving default values for other properties (not configurable but visible).
		/// </summary>
		/// <param name="layerMetaData">The layer meta-data.</param>
		/// <param name="metaData">The value of the <see cref="Layer.Item"/> property.</param>
		/// <param name="item">The value of the <see cref="Layer.Configuration"/> property.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="layerMetaData"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="metaData"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentException">An object with the same key for <paramref name="layerMetaData"/> already exists in the container.</exception>
		public void Add(LayerMeta layerMetaData, Item metaData, ItemConfiguration item)
		{
			// configurable is fixed to false here. The remark on the four-argument overload says a
			// non-null item makes that flag irrelevant anyway.
			Add(layerMetaData, metaData, item, false, true, null, null);
		}

		/// <summary>
		/// Adds a layer to the container, leaving default values for all properties (not configurable
		/// and visible).
		/// </summary>
		/// <param name="layerMetaData">The layer meta-data.</param>
		/// <param name="metaData">The value of the <see cref="Layer.Item"/> property.</param>
		/// <param name="item">The value of the <see cref="Layer.Configuration"/> property.</param>
		/// <param name="configurable">The value determining whether this object is configurable.</param>
		/// <remarks>If item parameter is not <see langword="null"/>, the configurable parameter
		/// is ignored.</remarks>
		public void Add(LayerMeta layerMetaData, Item metaData, ItemConfiguration item, bool configurable)
		{
			// This builds the Layer directly instead of delegating to the seven-argument overload.
			// It gives the same result: visible, with no blending and null dependencies.
			dict.Add(layerMetaData.Key, new Layer(layerMetaData, metaData, item, configurable, true, null, null));
		}

		/// <summary>
		/// Adds a <see cref="Layer"/> to the <see cref="LayersContainer"/>, without
		/// specifying layer dependencies.
		/// </summary>
		/// <param name="layerMetaData">The layer meta-data.</param>
		/// <param name="metaData">The value of the <see cref="Layer.Item"/> property.</param>
		/// <param name="item">The value of the <see cref="Layer.Configuration"/> property.</param>
		/// <param name="configurable">Determines whether the layer is configurable.</param>
		/// <param name="blendingParams">The <see cref="Layer.BlendingParameters"/> to apply
		/// when processing layers.</param>
		/// <remarks>If <paramref name="item"/> is not <see langword="null"/>, the <paramref name="configurable"/>
		/// parameter is ignored. Layers are visible by default.</remarks>
		public void Add(LayerMeta layerMetaData, Item metaData, ItemConfiguration item, bool configurable,
			BlendingParameters blendingParams)
		{
			Add(layerMetaData, metaData, item, configurable, true, blendingParams, null);
		}

		/// <summary>
		/// Adds a <see cref="Layer"/> to the <see cref="LayersContainer"/>, specifying
		/// dependencies for the layer at the same time.
		/// </summary>
		/// <param name="layerMetaData">The layer meta-data.</param>
		/// <param name="metaData">The value of the <see cref="Layer.Item"/> property.</param>
		/// <param name="item">The value of the <see cref="Layer.Configuration"/> property.</param>
		/// <param name="configurable">Determines whether the layer is configurable.</param>
		/// <param name="visible">Determines whether the layer is initially visible.</param>
		/// <param name="blendingParams">The <see cref="Layer.BlendingParameters"/> to apply
		/// when processing layers.</param>
		/// <param name="dependencies">An array of layers that this layer depends on. Those layers
		/// must exist in the same container.</param>
		/// <remarks>If <paramref name="item"/> is not <see langword="null"/>, the <paramref name="configurable"/>
		/// parameter is ignored. Layers are visible by default.</remarks>
		public void Add(LayerMeta layerMetaData, Item metaData, ItemConfiguration item, bool configurable,
			bool visible, BlendingParameters blendingParams, params Layer[] dependencies)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, and the container is
			// left unchanged. A null layerMetaData fails with NullReferenceException when Key is
			// read.
			dict.Add(layerMetaData.Key, new Layer(layerMetaData, metaData, item, configurable, visible, blendingParams, dependencies));
		}

		/// <summary>
		/// Adds an existing <see cref="Layer"/> to the <see cref="LayersContainer"/>.
		/// </summary>
		/// <param name="layer">The layer to add.</param>
		public void Add(Layer layer)
		{
			// The layer is stored under its own meta key. This is the key Page.Clone uses to find
			// each layer again when it rebuilds dependencies.
			dict.Add(layer.MetaData.Key, layer);
		}

		#region IEnumerable<KeyValuePair<string,Layer>> Members

		/// <summary>
		/// Retrieves the enumerator for the container.
		/// </summary>
		/// <returns>An enumerator of key and layer pairs.</returns>
		public IEnumerator<KeyValuePair<string, Layer>> GetEnumerator()
		{
			// The enumeration order is the dictionary's order, which is not guaranteed to be the
			// insertion order. Modifying the container while enumerating makes the enumerator
			// throw.
			return dict.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return dict.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Gets the number of items in the container.
		/// </summary>
		public int Count
		{
			get { return dict.Count; }
		}

		/// <summary>
		/// Gets the instance of the <see cref="Layer"/> with the specified key.
		/// </summary>
		public Layer this[string key]
		{
			// This throws KeyNotFoundException for an unknown key instead of returning null.
			get { return dict[key]; }
		}

		private Dictionary<string, Layer> dict = new Dictionary<string, Layer>(StringComparer.OrdinalIgnoreCase);
	}
}
