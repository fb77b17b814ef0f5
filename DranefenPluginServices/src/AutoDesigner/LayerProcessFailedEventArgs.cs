/*
 * Adds the failure's exception to the layer-processing event data, passing page, layer, index and
 * surface to the base constructor.
 */
using Dranefen.PluginsInterface.AutoDesigner;
using System;

namespace Dranefen.PluginServices.AutoDesigner
{
	public sealed class LayerProcessFailedEventArgs : LayerProcessEventArgs
	{
		#region Instance members
		#region Instance variables
		/// <summary>
		/// Assigned as given. A null exception is not rejected.
		/// </summary>
		private Exception _e = null;
		#endregion

		#region Constructors
		public LayerProcessFailedEventArgs(Exception exception, Page page, Layer layer, int layerIndex, TargetSurface resultSurface) :
			base(page, layer, layerIndex, resultSurface)
		{
			this._e = exception;
		}
		#endregion

		#region Properties
		public Exception Exception
		{
			get
			{
				return this._e;
			}
		}
		#endregion
		#endregion
	}
}
