namespace Dranefen.Global.Recommendation
{
	/// <summary>
	/// Доступные соц. сети
	/// </summary>
	public enum SocialNetworks
	{
		/// <summary>
		/// неизвестно (но не пустое)
		/// </summary>
		Unknown,

		/// <summary>
		/// facebook.com
		/// </summary>
		Facebook,

		/// <summary>
		/// twitter.com
		/// </summary>
		Twitter
	}
}
