using System;
using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents the metadata information from a layer
	/// </summary>
	public class LayerMeta
	{
		/// <summary>
		/// Instantiates a new meta-object whose title is its key, with no category, description or
		/// bounding points.
		/// </summary>
		public LayerMeta(string key)
			: this(key, null, key, null, null)
		{
		}

		/// <summary>
		/// Instantiates a new meta-object and sets its parameters. For faster performance, all
		/// parameters should be of Intern type.
		/// </summary>
		/// <param name="key">The unique key of the layer. Must contain alphanumeric characters only.
		/// Use <see cref="String.String(string)"/> with one argument (the key).
		/// NOTE: Make sure to regenerate <see cref="string.GetHashCode"/> at or before this point.<br/>
		/// This argument is not optional: it cannot be <see langword="null"/> nor <see cref="string.Empty"/>.
		/// This argument is case-insensitive, though it is recommended that it be lower-case.</param>
		/// <param name="category">(Optional) The category identifier of the layer.
		/// Use <see cref="String.String(string)"/> with one argument (the category).
		/// NOTE: Make sure to regenerate <see cref="string.GetHashCode"/> at or before this point.<br/>
		/// Mandatory for <b>'Template'</b> category type, optional for other layers.
		/// This argument can be <see langword="null"/> or <see cref="string.Empty"/>.</param>
		/// <param name="title">The title of the layer. Use <see cref="String.String(string)"/>
		/// with one argument (the title).
		/// NOTE: Make sure to regenerate <see cref="string.GetHashCode"/> at or before this point.<br/>
		/// This argument may not be <see langword="null"/> nor <see cref="string.Empty"/>.
		/// Additionally, the title's hash-code should be unique in regards to other titles.</param>
		/// <param name="description">(Optional) The description of the layer. Use
		/// <see cref="String.String(string)"/> with one argument (the description).
		/// NOTE: Make sure to regenerate <see cref="string.GetHashCode"/> at or before this point.<br/>
		/// This argument can be <see langword="null"/> or <see cref="string.Empty"/>.</param>
		/// <param name="boundingPoints">(Optional) The list of bounding points. If provided, enables
		/// advanced mouse detection within the bounding area.</param>
		public LayerMeta(string key, string category, string title, string description, PointF[] boundingPoints)
		{
			// The constructor stores its arguments as given and checks none of them, so the rules
			// on key, title and category in the parameter notes are kept only by the caller.
			this.key = key;
			this.category = category;
			this.title = title;
			this.description = description;
			// The array is kept by reference rather than copied, so later changes the caller makes
			// to it show through BoundingPoints.
			this.boundingPoints = boundingPoints;
		}

		/// <summary>
		/// Gets the layer key.
		/// </summary>
		public string Key
		{
			// LayersContainer uses this value as its dictionary key. It compares ordinally,
			// ignoring case, so two keys that differ only in case count as the same layer.
			get { return key; }
		}

		/// <summary>
		/// Gets the layer title.
		/// </summary>
		public string Title
		{
			get { return title; }
		}

		/// <summary>
		/// Gets the layer description.
		/// </summary>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// Gets the category identifier of the layer.
		/// </summary>
		public string Category
		{
			get { return category; }
		}

		/// <summary>
		/// Gets the list of layer's bounding points.
		/// Null or <see cref="Array.Length"/> equal to 0, implies that this is a simple rectangled item.
		/// Otherwise, at least 3 points are required.
		/// </summary>
		public PointF[] BoundingPoints
		{
			// This may return null. ScaleFactory.ScalePoints hands back null or an empty array
			// unchanged, so the simple-rectangle case survives scaling.
			get { return boundingPoints; }
		}

		private string key;
		private string title;
		private string description;
		private string category;
		private PointF[] boundingPoints;
	}
}
