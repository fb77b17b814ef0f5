namespace Dranefen.Global.Licensing
{
	/// <summary>
	/// Web pages the registration form opens.
	/// </summary>
	internal static class URLs
	{
		/// <summary>
		/// Gets the page where a license is bought.
		/// </summary>
		internal static string BuyOnline
		{
			get { return MainApplication.BuyLink; }
		}
	}
}
