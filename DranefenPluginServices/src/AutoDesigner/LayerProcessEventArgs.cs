/*
 * Event data for one layer being processed on a page. It holds the page, the layer, the layer's
 * index and the target surface, all set once by the constructor and exposed read-only.
 * LayerProcessFailedEventArgs derives from it.
 */
using Dranefen.PluginsInterface.AutoDesigner;
using System;

namespace Dranefen.PluginServices.AutoDesigner
{
	public class LayerProcessEventArgs : EventArgs
	{
		#region Instance members
		#region Instance Variables
		private TargetSurface _surface = null;
		private Page _page = null;
		private Layer _layer = null;
		/// <summary>
		/// Stored as passed. There is no range check, so any int, including a negative one, is
		/// kept.
		/// </summary>
		private int _index = 0;
		#endregion

		#region Constructors
		public LayerProcessEventArgs(Page page, Layer layer, int layerIndex, TargetSurface resultBitmap)
		{
			this._page = page;
			this._layer = layer;
			this._index = layerIndex;
			this._surface = resultBitmap;
		}
		#endregion

		#region Properties
		public TargetSurface ResultSurface
		{
			get
			{
				return this._surface;
			}
		}

		public Page Page
		{
			get
			{
				return this._page;
			}
		}

		public Layer Layer
		{
			get
			{
				return this._layer;
			}
		}

		public int Index
		{
			get
			{
				return this._index;
			}
		}
		#endregion
		#endregion
	}
}
