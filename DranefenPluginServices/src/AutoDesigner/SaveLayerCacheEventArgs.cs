/*
 * Event data offering a layer and its result surface for caching. Saved is writable so a handler
 * can report whether it stored the surface.
 */
using Dranefen.PluginsInterface.AutoDesigner;
using System;

namespace Dranefen.PluginServices.AutoDesigner
{
	public sealed class SaveLayerCacheEventArgs : EventArgs
	{
		#region Instance members
		#region Instance variables
		private TargetSurface _surface = null;
		/// <summary>
		/// Starts false, so if no handler sets Saved it reads as unsaved.
		/// </summary>
		private bool _saved = false;
		private Layer _layer = null;
		#endregion

		#region Constructors
		public SaveLayerCacheEventArgs(Layer layer, TargetSurface result)
		{
			this._layer = layer;
			this._surface = result;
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

		public bool Saved
		{
			get
			{
				return this._saved;
			}
			set
			{
				this._saved = value;
			}
		}

		public Layer Layer
		{
			get
			{
				return this._layer;
			}
		}
		#endregion
		#endregion
	}
}
