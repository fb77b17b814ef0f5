using System;
using System.Collections.Generic;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents a page, i.e. list of <see cref="Layer"/> objects with
	/// dependences, rules and configuration settings.
	/// </summary>
	/// <remarks>Page title is allowed to change even after being added
	/// to the container.</remarks>
	public partial class Page
	{
		/// <summary>
		/// Contains an empty page (for creation purposes only).
		/// </summary>
		public static readonly Page Empty = new Page();

		/// <summary>
		/// Creates a new page that uses the specified type, title and
		/// layers container.
		/// </summary>
		/// <param name="type">The type of the page.</param>
		/// <param name="title">The title to use.</param>
		/// <param name="flipHorizontally">Determines whether the layers should
		/// start flipping horizontally by default.</param>
		/// <param name="flipVertically">Determines whether the layers should
		/// start flipping vertically by default.</param>
		/// <param name="layers">The layers container to use.</param>
		/// <param name="invalidateOnConfigurationChange">Determines whether the invalidation event
		/// should be called automatically on configuration change.</param>
		public Page(PageType type, string title, bool flipHorizontally, bool flipVertically,
			LayersContainer layers, bool invalidateOnConfigurationChange)
		{
			m_Title = title;
			m_Type = type;
			m_Layers = layers;
			m_FlipHorizontally = flipHorizontally;
			m_FlipVertically = flipVertically;
			m_InvalidateOnConfigurationChange = invalidateOnConfigurationChange;
		}

		#region Public Events

		/// <summary>
		/// Occurs when the page title has changed.
		/// </summary>
		public event EventHandler TitleChanged;

		#endregion

		/// <summary>
		/// Raises the TitleChanged event.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnTitleChanged(object sender, EventArgs e)
		{
			// The handler is read twice. Unsubscribing between the check and the call would leave
			// a null delegate to invoke.
			if (TitleChanged != null)
				TitleChanged(sender, e);
		}

		#region Public Properties

		/// <summary>
		/// Gets the container for layers.
		/// </summary>
		public LayersContainer Layers
		{
			get { return m_Layers; }
		}

		/// <summary>
		/// Gets and sets the title.
		/// </summary>
		public string Title
		{
			get { return m_Title; }
			set
			{
				m_Title = value;
				// The event is raised on every assignment, even when the new title equals the old
				// one.
				OnTitleChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets and sets whether the page layers will flip horizontally.
		/// </summary>
		public virtual bool FlipHorizontally
		{
			get { return m_FlipHorizontally; }
			set { m_FlipHorizontally = value; }
		}

		/// <summary>
		/// Gets and sets whether the page layers will flip vertically.
		/// </summary>
		public virtual bool FlipVertically
		{
			get { return m_FlipVertically; }
			set { m_FlipVertically = value; }
		}

		/// <summary>
		/// Gets whether to raise invalidation event on configuration change.
		/// </summary>
		public virtual bool InvalidateOnConfigurationChange
		{
			get { return m_InvalidateOnConfigurationChange; }
		}

		/// <summary>
		/// Gets the type of the page.
		/// </summary>
		public virtual PageType Type
		{
			get { return m_Type; }
		}

		#endregion

		/// <summary>
		/// Retrieves the title of the page.
		/// </summary>
		/// <returns>The page title.</returns>
		public override string ToString()
		{
			return m_Title;
		}

		/// <summary>
		/// Clones this instance to an identical page.
		/// <remarks>The page will have identical layers and their dependencies.
		/// Any (cloneable) configurations will also be cloned.</remarks>
		/// </summary>
		/// <returns>A clone of this page.</returns>
		public Page Clone()
		{
			// Now copy the layers
			LayersContainer layers = new LayersContainer();
			// Pass one copies every layer with an empty dependency list. All the copies must exist
			// before any dependency can point to them.
			foreach (KeyValuePair<string, Layer> pair in this.Layers)
			{
				Layer layer = pair.Value;

				// Clone layers
				ItemConfiguration itemConfig = null;
				ItemConfiguration cfg = layer.Configuration;
				// Only the configuration is cloned. The metadata, item and blending parameters are
				// shared by reference with the source layer.
				if (cfg != null)
					itemConfig = cfg.Clone();
				Layer newLayer = new Layer(layer.MetaData, layer.Item, itemConfig, layer.Configurable,
					layer.Visible, layer.BlendingParameters, new Layer[0]);

				// Add to container
				layers.Add(newLayer);
			}

			// Now copy dependencies to newly created layers
			foreach (KeyValuePair<string, Layer> pair in layers)
			{
				// Looking layers up by key ties each copy back to its source. The key sets of the
				// two containers are identical.
				Layer srcLayer = this.Layers[pair.Key];
				Layer newLayer = pair.Value;

				foreach (Layer layer in srcLayer.DependsOn)
				{
					// Each dependency is redirected to the copy inside the new container. If a
					// dependency is missing from this page, a KeyNotFoundException is thrown.
					newLayer.DependsOn.AddRange(layers[layer.MetaData.Key]);
				}
			}

			// The new title is the old one with " - Copy" appended, for example "Cover" becomes
			// "Cover - Copy". TitleChanged subscribers are not carried over.
			return new Page(this.m_Type, String.Format("{0} - Copy", this.m_Title), this.m_FlipHorizontally,
				this.m_FlipVertically, layers, this.m_InvalidateOnConfigurationChange);
		}

		private string m_Title;
		private bool m_FlipHorizontally;
		private bool m_FlipVertically;
		private LayersContainer m_Layers;
		private bool m_InvalidateOnConfigurationChange;
		private PageType m_Type;
	}
}
