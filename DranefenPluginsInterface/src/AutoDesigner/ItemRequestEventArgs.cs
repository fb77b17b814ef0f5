using System;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Event arguments for requests for items from ItemRepository.
	/// </summary>
	public sealed class ItemRequestEventArgs : EventArgs
	{
		private string key;
		private Guid itemGuid;
		private Item item;

		#region CTORS

		/// <summary>
		/// Initializes event parameters for item request identified with GUID.
		/// </summary>
		/// <param name="itemGuid">GUID identifier of item.</param>
		public ItemRequestEventArgs(Guid itemGuid)
		{
			this.itemGuid = itemGuid;
		}

		/// <summary>
		/// Initializes event parameters for item request identified with access key.
		/// </summary>
		/// <param name="key">Item access key.</param>
		public ItemRequestEventArgs(string key)
		{
			this.key = key;
		}

		#endregion

		/// <summary>
		/// Gets key for item request.
		/// </summary>
		public string Key
		{
			get { return this.key; }
		}

		/// <summary>
		/// Gets GUID for item request.
		/// </summary>
		public Guid ItemGuid
		{
			get { return this.itemGuid; }
		}

		/// <summary>
		/// Gets or sets (during operation) target Item.
		/// </summary>
		public Item Item
		{
			get { return this.item; }
			// Handlers fill this in during the request; if it is still null, no item was found.
			set { this.item = value; }
		}
	}
}
