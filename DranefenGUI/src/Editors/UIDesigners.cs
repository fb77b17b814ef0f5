using System;

using System.ComponentModel;

using System.ComponentModel.Design;


using System.Drawing.Design;

using System.Windows.Forms;

using System.Windows.Forms.Design;

using System.Windows.Forms.Design.Behavior;

using System.Collections.Generic;


using Dranefen.GUI.Design;



namespace Dranefen.GUI.Editors

{
	/// <summary>Defines a menu item collection editor.</summary>

	public sealed class MenuItemCollectionEditor : CollectionEditor

	{

		/// <summary>Creates an instance of the editor.</summary>

		/// <param name="type">The collection type.</param>

		public MenuItemCollectionEditor(Type type)

			: base(type)

		{

		}



		/// <summary>Creates a collection item.</summary>

		protected override Type CreateCollectionItemType()

		{

      return typeof(MenuItem);

    }

	}



	/// <summary>Defines a child panels collection editor.</summary>

	public sealed class TaskPanelCollectionEditor : CollectionEditor

	{

		/// <summary>Creates an instance of the editor.</summary>

		/// <param name="type">The collection type.</param>

		public TaskPanelCollectionEditor(Type type)

			: base(type)

		{

		}



		/// <summary>Creates a collection item.</summary>

		protected override Type CreateCollectionItemType()

		{

			return typeof(TaskPanel);

    }

	}



	/// <summary>Defines the button collection editor.</summary>

	public sealed class ButtonCollectionEditor : CollectionEditor

	{

		/// <summary>Creates an instance of the editor.</summary>

		/// <param name="type">The collection type.</param>

		public ButtonCollectionEditor(Type type)

			: base(type)

		{

		}



		/// <summary>Creates a collection item.</summary>

		protected override Type CreateCollectionItemType()

		{

      return typeof(Button);

    }

	}



	/// <summary>Defines the hosted panels editor.</summary>

	public sealed class HostedPanelsEditor : UITypeEditor

	{

		#region Constructors



		/// <summary>Creates an instance of a hosted panels editor.</summary>

		public HostedPanelsEditor()

		{

			// Choosing an item closes the drop-down at once. editorService is only assigned in
			// EditValue, which must run before any selection.
			this.list.SelectedValueChanged += delegate

			{

				this.editorService.CloseDropDown();

			};

			this.list.HorizontalScrollbar = true;

			// Sorting relies on each panel's ToString for the order.
			this.list.Sorted = true;

			this.list.Width = 250;



		}



		#endregion



		#region Methods



		/// <summary>Gets the editor pattern.</summary>

		/// <param name="context">The editor context.</param>

		/// <returns>UITypeEditorEditStyle value.</returns>

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)

		{

			if (context != null)

				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);

		}



		/// <summary>Edits a value.</summary>

		/// <param name="context">The editor context.</param>

		/// <param name="provider">The service provider.</param>

		/// <param name="value">The value to edit.</param>

		/// <returns>Edited value.</returns>

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)

		{

			if (context != null && provider != null)

			{

				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				this.editorService = editorService;

				this.list.Items.Clear();

				// The host is found from a hosted panel, from its designer action list, or from
				// the instance itself, which must then be a PanelsHost or the cast throws.
				PanelsHost panelsHost;

				if (context.Instance is HostedPanel)

				{

					HostedPanel panel = (HostedPanel)context.Instance;

					panelsHost = panel.Host;

				}

				else if (context.Instance is HostedPanelDesignerActionList)

				{

					HostedPanelDesignerActionList panel = (HostedPanelDesignerActionList)context.Instance;

					panelsHost = panel.HostedPanel.Host;

				}

				else

					panelsHost = (PanelsHost)context.Instance;



				// This is set while the list is still empty, after the Clear above, so the
				// selection cannot stick to any item.
				this.list.SelectedItem = panelsHost.SelectedPanel;



				foreach (Control control in panelsHost.Controls)

				{

					if (control is HostedPanel)

					{

						HostedPanel panel = control as HostedPanel;

						this.list.Items.Add(panel);

					}

				}

				// This blocks until the drop-down closes.
				editorService.DropDownControl(this.list);

				// Dismissing the drop-down without choosing leaves the current panel unchanged.
				if (this.list.SelectedItem == null)

					return panelsHost.SelectedPanel;

				return this.list.SelectedItem;

			}

			return base.EditValue(context, provider, value);

		}



		#endregion



		#region Fields



		/// <summary>Editor service.</summary>

		private IWindowsFormsEditorService editorService;



		/// <summary>List box.</summary>

		private ListBox list = new ListBox();



		#endregion

	}



	/// <summary>Defines a header style editor.</summary>

	public sealed class HeaderStyleEditor : UITypeEditor

	{

		#region Constructors



		/// <summary>Creates an instance of a header style editor.</summary>

		public HeaderStyleEditor()

		{

			this.list.SelectedValueChanged += delegate

			{

				this.editorService.CloseDropDown();

			};

			this.list.HorizontalScrollbar = true;

			this.list.Sorted = true;

			this.list.Width = 250;

		}



		#endregion



		#region Methods



		/// <summary>Gets the editor pattern.</summary>

		/// <param name="context">The editor context.</param>

		/// <returns>UITypeEditorEditStyle value.</returns>

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)

		{

			if (context != null)

				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);

		}



		/// <summary>Edits a value.</summary>

		/// <param name="context">The editor context.</param>

		/// <param name="provider">The service provider.</param>

		/// <param name="value">The value to edit.</param>

		/// <returns>Edited value.</returns>

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)

		{

			if (context != null && provider != null)

			{

				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				this.editorService = editorService;

				this.list.Items.Clear();

				if (context.Instance == null)

					return null;



				// A non-null instance that is not a Header becomes null here and fails on the next
				// line.
				Header style = context.Instance as Header;

				foreach (KeyValuePair<string, Header.HeaderFormat> pair in style.Headers)

					this.list.Items.Add(pair.Key);



				editorService.DropDownControl(this.list);



				// With no choice made, the current style name is returned.
				if (this.list.SelectedItem == null)

					return style.Style;

				return this.list.SelectedItem;

			}

			return base.EditValue(context, provider, value);

		}



		#endregion



		#region Fields



		/// <summary>Editor service.</summary>

		private IWindowsFormsEditorService editorService;



		/// <summary>List box.</summary>

		private ListBox list = new ListBox();



		#endregion

	}



	/// <summary>Defines a custom cursor editor.</summary>

	public sealed class CustomCursorEditor : UITypeEditor

	{

		#region Constructors



		/// <summary>Creates an instance of a custom cursor editor.</summary>

		public CustomCursorEditor()

		{

			this.list.SelectedValueChanged += delegate

			{

				this.editorService.CloseDropDown();

			};

			this.list.HorizontalScrollbar = true;

			this.list.Sorted = true;

			this.list.Width = 250;

		}



		#endregion



		#region Methods



		/// <summary>Gets the editor pattern.</summary>

		/// <param name="context">The editor context.</param>

		/// <returns>UITypeEditorEditStyle value.</returns>

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)

		{

			if (context != null)

				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle(context);

		}



		/// <summary>Edits a value.</summary>

		/// <param name="context">The editor context.</param>

		/// <param name="provider">The service provider.</param>

		/// <param name="value">The value to edit.</param>

		/// <returns>Edited value.</returns>

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)

		{

			if (context != null && provider != null)

			{

				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				this.editorService = editorService;



				this.list.Items.Clear();

				foreach (string name in CustomCursors.CursorsList)

					this.list.Items.Add(name);

				

				editorService.DropDownControl(this.list);



				// If nothing was chosen, FromName receives null.
				return CustomCursors.FromName((string)this.list.SelectedItem);

			}

			return base.EditValue(context, provider, value);

		}



		#endregion



		#region Fields



		/// <summary>Editor service.</summary>

		private IWindowsFormsEditorService editorService;



		/// <summary>List box.</summary>

		private ListBox list = new ListBox();



		#endregion

	}

}
