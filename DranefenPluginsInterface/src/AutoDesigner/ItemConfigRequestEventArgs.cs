using System;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Event arguments for Item configuration requests.
	/// </summary>
	public sealed class ItemConfigRequestEventArgs : EventArgs
	{
		private string key;
		private Guid itemConfigGuid;
		private ItemConfiguration itemConfig;

		#region CTORS

		/// <summary>
		/// Initializes event parameters for item configuration request identified with GUID.
		/// </summary>
		/// <param name="itemConfigGuid">GUID identifier of item configuration.</param>
		public ItemConfigRequestEventArgs(Guid itemConfigGuid)
		{
			this.itemConfigGuid = itemConfigGuid;
		}

		/// <summary>
		/// Initializes event parameters for item configuration request identified with access key.
		/// </summary>
		/// <param name="key">Item configuration access key.</param>
		public ItemConfigRequestEventArgs(string key)
		{
			this.key = key;
		}

		#endregion

		/// <summary>
		/// Gets key for item configuration request.
		/// </summary>
		public string Key
		{
			get { return this.key; }
		}

		/// <summary>
		/// Gets GUID for item configuration request.
		/// </summary>
		public Guid ItemConfigGuid
		{
			get { return this.itemConfigGuid; }
		}

		/// <summary>
		/// Gets or sets (during operatio) target ItemConfiguration.
		/// </summary>
		public ItemConfiguration ItemConfig
		{
			get { return this.itemConfig; }
			// Handlers fill this in to answer the request; if it is still null afterwards, nothing
			// was resolved.
			set { this.itemConfig = value; }
		}
	}
}
