/*
 * Event data that carries a Layer fixed at construction, plus a settable TargetSurface so a
 * handler can hand back a cached result for that layer.
 */
using Dranefen.PluginsInterface.AutoDesigner;
using System;

namespace Dranefen.PluginServices.AutoDesigner
{
	public sealed class CachedLayerEventArgs : EventArgs
	{
		#region Instance members
		#region Instance variables
		/// <summary>
		/// Stays null until a handler assigns CachedResult.
		/// </summary>
		private TargetSurface result = null;
		private Layer _layer = null;
		#endregion

		#region Constructors
		public CachedLayerEventArgs(Layer layer)
		{
			this._layer = layer;
		}
		#endregion

		#region Properties
		public TargetSurface CachedResult
		{
			get
			{
				return this.result;
			}
			set
			{
				this.result = value;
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
