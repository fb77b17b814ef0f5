/*
 * Base for plugins: subclasses supply the title, description, author, version, release date and
 * web site. The configuration passed in at construction cannot be replaced, and Initialize and
 * Dispose are optional no-op hooks.
 */
using Dranefen.PluginsInterface;

namespace Dranefen.PluginsInterface
{
	public abstract class PluginBase
	{
		private PluginConfiguration m_Configuration;
		public abstract string Title { get; }
		public abstract string Description { get; }
		public abstract string Author { get; }
		public abstract System.Version Version { get; }
		public abstract System.DateTime ReleaseDate { get; }
		public abstract string WebSite { get; }
		public PluginBase(PluginConfiguration configuration)
		{
			m_Configuration = configuration;
		}
		public PluginConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
		}
		public virtual void Initialize()
		{
		}
		public virtual void Dispose()
		{
		}
	}
}
