/*
 * Base for filtering plugins that keeps common defaults. It supports region filtering without
 * requiring a region, is browsable and multithreaded, and needs no source copy. It shows an empty
 * settings dialog, offers no preview and no default parameters, and does nothing in its processing
 * hooks. A subclass overrides only the members it wants to change.
 */
using Dranefen.PluginsInterface.Filtering;

namespace Dranefen.PluginsInterface.Filtering
{
	public abstract class CommonFilteringPlugin : FilteringPluginBase
	{
		public override bool SupportsRegionFiltering
		{
			get
			{
				return true;
			}
		}
		public override bool RequiresRegion
		{
			get
			{
				return false;
			}
		}
		public override bool Browsable
		{
			get
			{
				return true;
			}
		}
		public override bool MultiThreaded
		{
			get
			{
				return true;
			}
		}
		public override bool RequiresSourceCopy
		{
			get
			{
				return false;
			}
		}
		public override PluginSettingsEditor CreateSettingsDialog()
		{
			return new EmptyFilterSettings();
		}
		public override PreviewImageTypes PreviewImageType
		{
			get
			{
				return PreviewImageTypes.NotAvailable;
			}
		}
		public override System.Drawing.Bitmap PreviewImage
		{
			get
			{
				return null;
			}
		}
		public override PluginParameters PreviewParameters
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// A null return means callers get no default parameter object and must handle that case.
		/// </summary>
		public override PluginParameters DefaultParameters
		{
			get
			{
				return null;
			}
		}
		public override void PreProcess(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs)
		{
		}
		public override void PostProcess(Surface source, Surface target, PluginParameters parameters, ProcessArguments processArgs)
		{
		}
		public override void Initialize()
		{
		}
		public override void Dispose()
		{
		}
	}
}
