using System;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Implementation of Page that refers to another page. Selecting this page within Auto Designer
	/// is same as if you selected the page it refers to.
	/// </summary>
	public sealed class CopyPage : Page
	{
		private Page copyOf;

		/// <summary>
		/// Throws NullReferenceException when copyOf is null, because the base call reads it before
		/// anything else runs. The layers collection is shared with the original, not copied.
		/// </summary>
		public CopyPage(Page copyOf)
			: base(copyOf.Type, copyOf.Title, copyOf.Layers)
		{
			this.copyOf = copyOf;
		}

		public Page CopyOf
		{
			get { return this.copyOf; }
		}

		#region OVERRIDEN PROPERTIES

		public override bool FlipHorizontally
		{
			get
			{
				return this.copyOf.FlipHorizontally;
			}
			set
			{
				// Setting a flip flag on the copy also changes it on the source page.
				this.copyOf.FlipHorizontally = value;
			}
		}

		public override bool FlipVertically
		{
			get
			{
				return this.copyOf.FlipVertically;
			}
			set
			{
				this.copyOf.FlipVertically = value;
			}
		}

		public override bool InvalidateOnConfigurationChange
		{
			get
			{
				return this.copyOf.InvalidateOnConfigurationChange;
			}
		}

		public override PageType Type
		{
			get
			{
				return this.copyOf.Type;
			}
		}

		#endregion
	}
}
