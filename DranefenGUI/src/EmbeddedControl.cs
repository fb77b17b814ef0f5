using System.Windows.Forms;



namespace Dranefen.GUI

{

	/// <summary>Defines an embedded dialog or form.</summary>

	public sealed class EmbeddedControl

	{

		/// <summary>Creates an instance of an embedded control.</summary>

		/// <param name="instance">The contained instance.</param>

		/// <param name="alwaysVisible">Whether the control should always be visible or single.</param>

		/// <param name="dockStyle">The dock style when the dialog is contained inside a panel.</param>

		public EmbeddedControl(Control instance, bool alwaysVisible, DockStyle dockStyle)

		{

			// Dock is overwritten here, so the Fill initializer only matters if the field is later
			// reset.
			this.Dock = dockStyle;

			this.Instance = instance;

			this.AlwaysVisible = alwaysVisible;

		}



		/// <summary>Contained instance.</summary>

		public Control Instance;



		/// <summary>Whether the control should always be visible.</summary>

		public bool AlwaysVisible;



		/// <summary>Dock style when contained inside a panel.</summary>

		public DockStyle Dock = DockStyle.Fill;

	}

}
