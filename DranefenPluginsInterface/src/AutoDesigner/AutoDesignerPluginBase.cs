using System;
using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Abstract class that defines common data structures shared by auto designer plugins.
	/// </summary>
	public abstract class AutoDesignerPluginBase : ParameterizedPluginBase
	{
		/// <summary>
		/// Cache filled lazily by PageTypes; null means the types still have to be generated.
		/// </summary>
		private PageTypesCollection pageTypes = null;

		#region CTORS

		public AutoDesignerPluginBase()
		{
		}

		public AutoDesignerPluginBase(PluginConfiguration configuration)
			: base(configuration)
		{
		}

		#endregion

		#region ABSTRACT METHODS

		/// <summary>
		/// Does initial pages generation.
		/// </summary>
		public abstract PageTypesCollection GeneratePageTypes();

		/// <summary>
		/// Generates one page of specified type to be used by AutoDesigner.
		/// </summary>
		/// <param name="pageType">Type of the page.</param>
		/// <returns>Instance of Page generated according specified page type.</returns>
		public abstract Page GenerateCustomPage(PageType pageType);

		#endregion

		#region ABSTRACT PROPERTIES

		/// <summary>
		/// Gets global parameters of the template.
		/// </summary>
		public abstract TemplateGlobalParameters TemplateGlobalParameters
		{
			get;
		}

		/// <summary>
		/// Gets preview image of the plugin.
		/// </summary>
		public abstract Bitmap PreviewImage
		{
			get;
		}

		/// <summary>
		/// Gets whether generated page types stay the same for the plugin's lifetime.
		/// </summary>
		public abstract bool IsTypesStatic
		{
			get;
		}

		#endregion

		#region VIRTUAL METHODS

		/// <summary>
		/// Adds default pages to the container. Called when Auto Designer is loaded.
		/// </summary>
		/// <param name="pages">Default pages container.</param>
		/// <param name="parameters">Auto designer serialized parameters.</param>
		public virtual void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
		{
			// Dynamic types are dropped here, so the next PageTypes read rebuilds them. Static
			// types stay cached for the whole plugin lifetime.
			if (!this.IsTypesStatic && this.pageTypes != null)
			{
				// The collection is emptied before the reference is dropped, so anyone still
				// holding it sees it empty as well.
				this.pageTypes.Clear();
				this.pageTypes = null;
			}
		}

		/// <summary>
		/// Checks whether specified layer will have an individual, per-process configration. If so,
		/// this method is called before rendering of every page before adding this layer
		/// to artwork, so it has a chance to preprocess page data - e.g. render some elements separately.
		/// </summary>
		/// <param name="ownerPage">Page to which layer belongs of. Can be null, if layer is not part of any page.</param>
		/// <param name="ownerLayer">Owner of this instance of <paramref name="sourceConfiguration"/>. Equals to null is this configuration belongs to one of auto designer page types, otherwise is non null.</param>
		/// <param name="templateParameters">Parameters of this layer from current auto designer template.</param>
		/// <param name="sourceConfiguration">Input layer configuration, which can, but must not be modified (see comments inside).</param>
		/// <param name="processParams">Additional auto designer procedss parameters.</param>
		/// <returns>Returns layer configuration.</returns>
		public virtual ItemConfiguration GetPerProcessLayerConfiguration(Page ownerPage, Layer ownerLayer, PluginParameters templateParameters, ItemConfiguration sourceConfiguration, ProcessParameters processParams)
		{
			/* Note that this function should NEVER do any modifications. You should extract
			 * resources (parameters), which are required in the function, form the sourceConfiguration
			 * and use these parameters to fill a new instance of layer and return this new instance. */

			return sourceConfiguration;
		}

		#endregion
		
		#region PROPERTIES

		/// <summary>
		/// Generates and caches page types collection.
		/// </summary>
		public PageTypesCollection PageTypes
		{
			// GeneratePageTypes runs again on every read for as long as it keeps returning null.
			// The cache is not thread-safe.
			get
			{
				if (this.pageTypes == null)
					this.pageTypes = this.GeneratePageTypes();

				return this.pageTypes;
			}
		}
		
		#endregion
	}
}
