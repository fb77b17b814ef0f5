/*
 * Attribute that gives a class one key string; it can appear only once per class and is not
 * inherited by subclasses.
 */
namespace Dranefen.PluginsInterface
{
	[System.AttributeUsage(System.AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class KeyAttribute : System.Attribute
	{
		private readonly string m_Key;
		public KeyAttribute(string key)
		{
			m_Key = key;
		}
		public string Key
		{
			get
			{
				return m_Key;
			}
		}
	}
}
