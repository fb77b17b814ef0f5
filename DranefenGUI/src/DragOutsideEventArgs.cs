using System;

using System.Windows.Forms;



namespace Dranefen.GUI

{

	/// <summary>Event data for dragging images outside of a control.</summary>

	public class DragOutsideEventArgs : EventArgs

	{

		/// <summary>Creates the event data.</summary>

		/// <param name="images">The dragged images.</param>

		public DragOutsideEventArgs(GraphicImagesList images)

		{

			this.images = images;

		}



		/// <summary>Gets the dragged images.</summary>

		public GraphicImagesList Images

		{

      get { return this.images; }

    }



		/// <summary>Data being dragged.</summary>

		public object DragData;



		/// <summary>Drag and drop effect.</summary>

		public DragDropEffects Effect = DragDropEffects.All;



		/// <summary>Dragged images.</summary>

		private GraphicImagesList images;

	}

}
