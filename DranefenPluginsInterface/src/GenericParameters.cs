/*
 * String-to-string parameter map; through Dictionary, Add throws on a repeated name and the
 * indexer throws when a name is missing.
 */
namespace Dranefen.PluginsInterface
{
	public class GenericParameters
	{
		private System.Collections.Generic.Dictionary<string, string> m_Parameters = new System.Collections.Generic.Dictionary<string, string>();
		public GenericParameters()
		{
		}
		public void Add(string name, string value)
		{
			m_Parameters.Add(name, value);
		}
		public string this[string name]
		{
			get
			{
				return m_Parameters[name];
			}
		}
	}
}
