/*
 * Reverse dependency list whose Add and AddRange only append and never write back to the other
 * layer, which stops the two lists from calling each other endlessly.
 */
namespace Dranefen.PluginsInterface.AutoDesigner
{
	public class LayerDependentByList : LayerDependsOnList
	{
		internal LayerDependentByList(Layer owner)
			: base(owner)
		{
		}

		internal override void Add(LayersContainer owner, params string[] layerNames)
		{
			if (owner != null && layerNames != null)
				foreach (string layerName in layerNames)
					this.m_Dependencies.Add(owner[layerName]);
		}

		internal override void AddRange(params Layer[] layers)
		{
			if (layers != null)
				foreach (Layer layer in layers)
					this.m_Dependencies.Add(layer);
		}
	}
}
