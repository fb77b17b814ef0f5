/*
 * Keeps an ordered list of the layers a layer depends on. Adding a dependency also registers the
 * owner in that layer's DependentBy list, so both directions stay in step. Duplicates are not
 * filtered, and DependenciesVisible reports whether every listed layer is visible.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	public class LayerDependsOnList : IEnumerable<Layer>
	{
		private Layer owner;

		/// <summary>
		/// Shared with LayerDependentByList, which appends to it directly.
		/// </summary>
		protected List<Layer> m_Dependencies = new List<Layer>();

		internal LayerDependsOnList(Layer owner)
		{
			this.owner = owner;
		}

		internal virtual void Add(LayersContainer owner, params string[] layerNames)
		{
			if (owner != null && layerNames != null)
				foreach (string layerName in layerNames)
				{
					Layer newDependency = owner[layerName];

					this.m_Dependencies.Add(newDependency);

					// Back link: the dependency records this owner as its dependent, and
					// LayerDependentByList overrides AddRange so this call does not bounce back.
					newDependency.DependentBy.AddRange(this.owner);
				}
		}

		internal virtual void AddRange(params Layer[] layers)
		{
			if (layers != null)
				foreach (Layer layer in layers)
				{
					this.m_Dependencies.Add(layer);

					layer.DependentBy.AddRange(this.owner);
				}
		}

		/// <summary>
		/// Gets dependency by index.
		/// </summary>
		/// <param name="index">Index of the dependency to be returned.</param>
		public Layer this[int index]
		{
			get { return this.m_Dependencies[index]; }
		}

		/// <summary>
		/// Gets amount of dependencies.
		/// </summary>
		public int Count
		{
			get { return this.m_Dependencies.Count; }
		}

		#region IEnumerable<Layer> Members

		public IEnumerator<Layer> GetEnumerator()
		{
			return this.m_Dependencies.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.m_Dependencies.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Checks only direct dependencies, not their own dependencies in turn.
		/// </summary>
		public bool DependenciesVisible
		{
			get
			{
				foreach (Layer layer in this.m_Dependencies)
					if (!layer.Visible)
						return false;

				// An empty list counts as visible.
				return true;
			}
		}

		/// <summary>
		/// Gets owner of this collection.
		/// </summary>
		public Layer Owner
		{
			get { return this.owner; }
		}
	}
}
