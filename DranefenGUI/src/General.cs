using System;
using System.Collections.Generic;
using Dranefen.Thumbnails;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using Dranefen.GUI.Controls;
using Dranefen.General;
using Dranefen.General.Imaging;
using System.Drawing.Imaging;
using Dranefen.Imaging;

namespace Dranefen.GUI
{
    /// <summary>
    /// Context-menu placement and drag-and-drop path helpers shared by the thumbnail panel.
    /// </summary>
    public static class General
    {
        public static void OpenControlContextMenu(Control control, ContextMenuStrip menu)
        {
            OpenControlContextMenu(control, menu, 0.0f, 1.0f, 0.0f, 0.0f, 0, 0);
        }

        public static void OpenControlContextMenu(Control control, ContextMenuStrip menu, float controlX, float controlY)
        {
            OpenControlContextMenu(control, menu, controlX, controlY, 0.0f, 0.0f, 0, 0);
        }

        public static void OpenControlContextMenu(Control control, ContextMenuStrip menu, float controlX, float controlY, float menuX, float menuY)
        {
            OpenControlContextMenu(control, menu, controlX, controlY, menuX, menuY, 0, 0);
        }

        /// <summary>
        /// Fractions are relative to the sizes: controlX/controlY scale the control's size and
        /// menuX/menuY scale the menu's. For example, a 100x30 control with controlY 1.0 gives y =
        /// 30, which puts the menu's top at the control's bottom edge. The simpler overloads use
        /// (0, 1), so the menu opens under the control's left edge.
        /// </summary>
        public static void OpenControlContextMenu(Control control, ContextMenuStrip menu, float controlX, float controlY, float menuX, float menuY, int xPadding, int yPadding)
        {
            // A control without a parent gets no menu at all.
            if (control.Parent == null)
            {
                return;
            }

            Rectangle containerRectangle = Rectangle.Empty;

            // Only a SkinnedForm parent adds a container offset. For any other parent the
            // rectangle stays empty and adds nothing.
            if (control.Parent is SkinnedForm)
            {
                SkinnedForm f = control.Parent as SkinnedForm;

                containerRectangle = f.GetContainerPanelRectangle();
            }

            Point location = Point.Empty;

            location.X += (int)(control.Width * controlX);
            location.Y += (int)(control.Height * controlY);
            location.X += (int)(menu.Width * menuX);
            location.Y += (int)(menu.Height * menuY);

            location.X += xPadding;
            location.Y += yPadding;

            location.X += containerRectangle.X;
            location.Y += containerRectangle.Y;

            // Subtracting half the gap between outer and client size takes off one side's border.
            // For example, a 104-wide control with a 100-wide client area moves left by 2.
            location.X = location.X - ((control.Width - control.ClientRectangle.Width) / 2);
            location.Y = location.Y - ((control.Height - control.ClientRectangle.Height) / 2);

            menu.Show(control, location);
        }

        /// <summary>
        /// Flags can be combined. For example, Path | DirectoryNode = 9 accepts plain strings and
        /// tree nodes. All is 0 and means every type.
        /// </summary>
        public enum ImageDropDataTypes
        {
            All = 0,
            Path = 1,
            PathsList = 2,
            SystemFileDrop = 4,
            DirectoryNode = 8
        }

        public static void SetImageDropEffect(DragEventArgs dragArgs, DragDropEffects targetDropEffect, ImageDropDataTypes imageDropDataType)
        {
            if (IsImageDropDataPresents(dragArgs, imageDropDataType))
            {
                dragArgs.Effect = targetDropEffect;
            }
            else
            {
                dragArgs.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Formats are tested in a fixed order, and the first one present that the filter allows
        /// gives true.
        /// </summary>
        public static bool IsImageDropDataPresents(DragEventArgs dragArgs, ImageDropDataTypes imageDropDataType)
        {
            if (IsDataTypeSuppported(ImageDropDataTypes.Path, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(typeof(string)))
                {
                    return true;
                }
            }

            if (IsDataTypeSuppported(ImageDropDataTypes.PathsList, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(typeof(List<string>)))
                {
                    return true;
                }
            }

            if (IsDataTypeSuppported(ImageDropDataTypes.PathsList, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(typeof(string[])))
                {
                    return true;
                }
            }

            if (IsDataTypeSuppported(ImageDropDataTypes.SystemFileDrop, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    return true;
                }
            }

            if (IsDataTypeSuppported(ImageDropDataTypes.DirectoryNode, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(typeof(GraphicTreeDragNodeEventArgs)))
                {
                    return true;
                }
            } return false;
        }

        /// <summary>
        /// With All (0) every type passes. Otherwise every bit of dataType must be in
        /// suppportedType, so with 9 a check for Path (1) passes and one for PathsList (2) fails.
        /// </summary>
        private static bool IsDataTypeSuppported(ImageDropDataTypes dataType, ImageDropDataTypes suppportedType)
        {
            if (suppportedType == ImageDropDataTypes.All)
            {
                return true;
            } return (dataType & suppportedType) == dataType;
        }

        /// <summary>
        /// Only the first format found in this order is read, even if the drag carries several. The
        /// result is empty, not null, when nothing matches.
        /// </summary>
        public static List<string> GetImageDropPaths(DragEventArgs dragArgs, ImageDropDataTypes imageDropDataType)
        {
            List<string> list = new List<string>();

            if (IsImageDropDataPresents(dragArgs, imageDropDataType))
            {
                if (dragArgs.Data.GetDataPresent(typeof(string)))
                {
                    list.Add((string)dragArgs.Data.GetData(typeof(string)));
                }
                else if (dragArgs.Data.GetDataPresent(typeof(List<string>)))
                {
                    list.AddRange((List<string>)dragArgs.Data.GetData(typeof(List<string>)));
                }
                else if (dragArgs.Data.GetDataPresent(typeof(string[])))
                {
                    list.AddRange((string[])dragArgs.Data.GetData(typeof(string[])));
                }
                else if (dragArgs.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] np;

                    // Each dropped entry is first listed as a folder, top level only. If that
                    // finds no supported images, the entry is taken as a single file and kept only
                    // when its extension is in the supported list.
                    foreach (string entry in (string[])dragArgs.Data.GetData(DataFormats.FileDrop))
                    {						
						np = Extensions.GetSupportedImageFilesExtensions("*.", string.Empty);

						List<string> filesList = Files.ListFilesRaw(entry, np, System.IO.SearchOption.TopDirectoryOnly);
						
                        if (filesList.Count > 0)
                        {
							list.AddRange(filesList);
						}
						else
						{
							FileInfo fi = new FileInfo(entry);

							if (Array.IndexOf(np, "*" + fi.Extension.ToLower()) >= 0)
							{
								list.Add(entry);
							}
						}
					}
                }
                else if (dragArgs.Data.GetDataPresent(typeof(GraphicTreeDragNodeEventArgs)))
                {
                    GraphicTreeDragNodeEventArgs e = dragArgs.Data.GetData(typeof(GraphicTreeDragNodeEventArgs)) as GraphicTreeDragNodeEventArgs;

                    // Every dragged folder node adds its top-level supported images. Subfolders
                    // are not walked.
                    foreach (FolderTreeNode entry in e.Collection)
                    {
						list.AddRange(Files.ListFilesRaw(entry.LogicalNode.Path, Extensions.GetSupportedImageFilesExtensions("*.", string.Empty), System.IO.SearchOption.TopDirectoryOnly));
					}
                }
            } return list;
        }
    }

    //Imagebox's Graphic Button thingy
    public struct GraphicButton:IDisposable
    {
        #region GraphicButton Variables
        public Bitmap Normal;
		public Bitmap Hover;
		public Bitmap Active;
		public Bitmap Disabled;

        /// <summary>
        /// Size, Height and Width all read from Normal, so Normal must be set before these are
        /// used.
        /// </summary>
        public Size Size { get { return Normal.Size; } }

        public int Height { get { return Normal.Height; } }

        public int Width { get { return Normal.Width; } }


        public void Dispose()
        {
            Memory.DisposeObject(Normal);
            Memory.DisposeObject(Hover);
            Memory.DisposeObject(Active);
            Memory.DisposeObject(Disabled);
        }
        #endregion
        //-----
    }

	/// <summary>
	/// One thumbnail in an ImagesFlowPanel. Unset style values fall back to the panel's values each
	/// time they are read.
	/// </summary>
	public sealed class GraphicImage:IDisposable
	{
		//Logical Variables
		#region Graphic Image Logical variables
		private ImagesFlowPanel parent;
		private string path;
		private Bitmap image;
		private Point location;
		private int captionHeight = 0;
		private int separatorHeight = 0;
		private string caption = string.Empty;
		private StringFormat captionFormat = null;
		private Color captioncolor = Color.Empty;
		private bool isHover;
		private bool isdragged;
		private bool visible = true;
		/// <summary>
		/// Guards the image field, because the thumbnail can be rebuilt while it is being drawn.
		/// </summary>
		private object lockObject = new object();
		public object Tag;
		/// <summary>
		/// Once set, this bitmap is used for every later rebuild, even one made through Path.
		/// </summary>
		private Bitmap newImageToMakeFromFile;
		#endregion
		//-----

		//Just setting everything up
		public GraphicImage(ImagesFlowPanel parent, string imagePath)
		{
			this.parent = parent;

			UpdateImage(imagePath);
		}

		//This one loads it from a bitmap
		public GraphicImage(ImagesFlowPanel parent, Bitmap image)
		{
			this.parent = parent;

			UpdateImage(image);
		}

		#region Logical Thingys/Property Stunts

		#region KineticVariables
		/// <summary>
		/// the image's path (assigning it is all kinetic...)
		/// </summary>
		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				UpdateImage(value);
			}
		}

		/// <summary>
		/// The captionheight
		/// </summary>
		public int CaptionHeight
		{
			get
			{
				// Zero means the height comes from the panel, so zero cannot be stored as an
				// explicit height.
				if(captionHeight == 0)
				{
					return Parent.ImageCaptionHeight;
				}
				else
				{
					return captionHeight;
				}
			} 
			set
			{
				captionHeight = value;
			}
		}

		/// <summary>
		/// The separatorHeight.
		/// </summary>
		public int SeparatorHeight
		{
			get
			{
				// Zero falls back to the panel value, the same rule as CaptionHeight.
				if (separatorHeight == 0)
				{
					return Parent.ImageSeparatorHeight;
				}
				else
				{
					return separatorHeight;
				}
			}
			set
			{
				separatorHeight = value;
			}
		}

		/// <summary>
		/// The captions font
		/// </summary>
		public Font Font
		{
			get
			{				
				return parent.Font;				
			}
		}

		/// <summary>
		/// Font color. Initializes to the imagesflowpanel's imagecaption color.
		/// </summary>
		public Color CaptionColor
		{
			get
			{
				// Color.Empty means the panel's caption color is used.
				if (captioncolor == Color.Empty)
				{
					return parent.ImageCaptionColor;
				}
				else
				{
					return captioncolor;
				}
			}
			set
			{
				captioncolor = value;
			}
		}
		#endregion
		//-----

		//---Selection Stuff--

		/// <summary>
		/// Whether or not the image is selected
		/// </summary>
		public bool Selected
		{
			get
			{
				// Selection is held only by the panel's list; the item keeps no flag of its own.
				return Parent.Selection.Contains(this);
			}

		}

		//----Boring Variables----

		/// <summary>
		/// The location of the image
		/// </summary>
		public Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		/// <summary>
		/// Caption.
		/// </summary>
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		/// <summary>
		/// The caption format
		/// </summary>
		public StringFormat CaptionFormat
		{
			get
			{
				// Null means the panel's format is used. A format set here is disposed with this
				// item.
				if (captionFormat == null)
				{
					return parent.ImageCaptionFormat;
				}
				else
				{
					return captionFormat;						
				}
			}
			set
			{
				captionFormat = value;
			}
		}

		/// <summary>
		/// Whether it is hovered or not
		/// </summary>
		public bool IsHover
		{
			get
			{
				return isHover;
			}
			set
			{
				isHover = value;
			}
		}

		/// <summary>
		/// Whether the image is getting dragged or not
		/// </summary>
		public bool IsDragged
		{
			get
			{
				return isdragged;
			}
			set
			{
				isdragged = value;
			}
		}

		/// <summary>
		/// Whether the picture is visible in the control
		/// </summary>
		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				// Each change makes the panel lay out every image again, so toggling many items
				// means many relayouts.
				visible = value;

				//reset the locations of the images to factor
				//in no more shit being visible
				Parent.RepositionImages();
			}
		}

		/// <summary>
		/// The parent flow panel
		/// </summary>
		public ImagesFlowPanel Parent
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// The picture associated with the image.
		/// </summary>
		public Bitmap Image
		{
			get
			{
				return image;
			}
		}

		//originally these were their own variables, but now they are inherited from the box properties...
		#region Shit Inherited From Property

		/// <summary>
		/// The base color of the image, used to color all the nifty things
		/// (Rectangles, image borders, etc..)
		/// </summary>
		public Color BaseColor
		{
			get
			{
				return parent.BaseColor;
			} 
		}
		
		/// <summary>
		/// Image border color.
		/// </summary>
		public Color BorderColor
		{
			get
			{
				return parent.ImageBorderColor;
			}
		}
		#endregion
		//-----

		#endregion
		//-----


		//functions
		#region Functions

		#region public functions

		#region UpdateImage
		/// <summary>
		/// this function updates the image, sometimes using the one stored by path, sometimes making a new one
		/// </summary>
		public void UpdateImage()
		{
			// Rebuilds the thumbnail at the panel's current size, fit type and back color. Call it
			// again after those change.
			ThumbnailAttributes attributes = new ThumbnailAttributes();

			attributes.Size = parent.ImageSize;
            attributes.BackgroundBrush = new SolidBrush(parent.BackColor);

			
            attributes.FitType = parent.ImageFitType;
            
			//this should prevent any thread issues
            lock (lockObject)
            {
				// The thumbnail built before is disposed once the new one stands in its place.
				Bitmap previous = image;
				//check to see if a image was passed to this object's constructor checking
				//against a path (constructing an object from a "live" image in memory
				if (newImageToMakeFromFile != null)
                {
					// A bitmap handed in directly takes precedence over the path.
					image = ThumbnailCreator.FromImage(newImageToMakeFromFile, attributes);
				}
                else
                {
					image = ThumbnailCreator.FromFile(this.path, attributes);
				}
				
				//if we are using a border image that isnt just drawn in then lets apply that
                if (this.Parent.UsePaintedBorder)
                {
					//to get that rounded corners effect and shit
					image.ApplyMask(((IGraphicImagesListHolder)Parent).BorderMaskImage);

					//ok now lets apply the border image ontop 
					using (Graphics g = Graphics.FromImage(image))
					{
						g.DrawImageUnscaled(((IGraphicImagesListHolder)Parent).BorderImage, new Point(0, 0));
					}
				}
				if (previous != null)
				{
					previous.Dispose();
				}
			}

            //and now we dispose of the background brush (cause we dont wanna get memory leaks)
            Memory.DisposeObject(attributes.BackgroundBrush);

			parent.Invalidate();
		}

		/// <summary>
		/// This function updates the image (so you dont have to update
		/// the location), sometimes using the one stored by path, sometimes making a new one
		/// </summary>
		public void UpdateImage(string imagePath)
		{
			path = imagePath;

			UpdateImage();
		}

		/// <summary>
		/// Updates the graphicimage using the passed in bitmap
		/// </summary>
		/// <param name="image">The bitmap to build the thumbnail from.</param>
		public void UpdateImage(Bitmap image)
		{
			newImageToMakeFromFile = image;

			//update the image
			this.UpdateImage();
		}
		#endregion
		//-----

		#region DrawImage
		/// <summary>
		/// The condensed version of drawing the image.
		/// </summary>
		internal void DrawImage(PaintEventArgs e, Point location, Size SpaceTaken)
		{
			DrawImage(e, location, SpaceTaken, 1.0f);
		}

		internal void DrawImage(PaintEventArgs e, Point location, Size SpaceTaken, float opacity)
		{
			DrawImage(e, location, SpaceTaken, opacity, 0.0f);
		}

		/// <summary>
		/// The item occupies SpaceTaken at location. The caption sits below the image, at
		/// location.Y + scaled image height + separator.
		/// </summary>
		internal void DrawImage(PaintEventArgs e, Point location, Size SpaceTaken, float opacity, float rotation)
		{
			//nuff opacity
			if (opacity <= 0 || location==Point.Empty)
			{
				return;
			}

			//do the rotation
			if (rotation != 0.0f)
			{
				Matrix m = e.Graphics.Transform;
				// The rotation pivots on the bottom-right corner of the item's space.
				m.RotateAt(rotation, new PointF(location.X + SpaceTaken.Width, location.Y + SpaceTaken.Height));
				e.Graphics.Transform = m;
				m.Dispose();
			}

			//no chance of sizing problems
			if (SpaceTaken.Width <= 0 || SpaceTaken.Height <= 0)
			{
				return;
			}

			//lets get the needful shit together
			IGraphicImagesListHolder parentHolder = (IGraphicImagesListHolder)Parent;
			int separatorHeight = SeparatorHeight;

			float resize = Parent.ScaleFactor;

			Size resizedImageSize = parent.ScaledImageSize;

			//create the image
			Rectangle imagerect = new Rectangle(location, resizedImageSize);

			//the border rectangle
			Rectangle RectSize = new Rectangle(location, new Size(SpaceTaken.Width - 1, SpaceTaken.Height - 1));

			ImageAttributes ia = new ImageAttributes();

			lock (lockObject)
			{
				if (opacity < 1.0f)
				{
					ColorMatrix cm = new ColorMatrix();
					// Matrix33 scales alpha. For example, opacity 0.5 draws the thumbnail at half
					// its alpha.
					cm.Matrix33 = opacity;

					ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

					e.Graphics.DrawImage(image, imagerect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
				}
				else
				{
					e.Graphics.DrawImage(this.image, imagerect);
				}
			}

			// The keyboard focus rectangle and the caption share this rectangle.
			Rectangle captionRectangle = new Rectangle(location.X, location.Y + imagerect.Height + separatorHeight, SpaceTaken.Width, CaptionHeight);

			//this happens when it gets drawn in the dragdrop thingy (we need the plain image so its okay to do this)...
			if (IsDragged==false)
			{
				//here we deal with variables
				bool showAsSelected = Selected;

				//now deal with trippin the variables
				if (Parent.SelectionType == SelectionTypes.Multiple)
				{
					// In multiple mode the pending selection toggles: an item that is already
					// selected and also in the current selection shows as unselected.
					showAsSelected = showAsSelected ^ parentHolder.CurrentSelection.Contains(this);
				}
				else if (Parent.SelectionType == SelectionTypes.Range)
				{
					// In range mode the pending items are added to the existing selection.
					showAsSelected = showAsSelected | parentHolder.CurrentSelection.Contains(this);
				}
				else if (Parent.IsLassoing == true)
				{
					// While lassoing, only the lasso's items show as selected.
					showAsSelected = parentHolder.CurrentSelection.Contains(this);
				}

				//now do selected/hovered shit
				if (showAsSelected == true)
				{
					if (Parent.UsePaintedBorder == true)
					{
						//draw the selection overlay
						e.Graphics.DrawImage(parentHolder.SelectedBorderImage, imagerect);
					}
					else
					{
						e.Graphics.DrawRectangle(new Pen(Color.FromArgb((int)(opacity * 255), BaseColor), 1), RectSize);
					}
				}
				else if (IsHover == false && Parent.UsePaintedBorder == false)
				{
					e.Graphics.DrawRectangle(new Pen(Color.FromArgb((int)(opacity * 255), BorderColor), 1), RectSize);
				}

				// Hover is drawn after the selection, so it lies on top. The fill uses alpha 40
				// whatever the opacity is.
				if (IsHover == true)
				{
					if (Parent.UsePaintedBorder == true)
					{
						e.Graphics.DrawImage(parentHolder.HoverBorderImage, imagerect);
					}
					else
					{
						e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(40, BaseColor)), RectSize);
						e.Graphics.DrawRectangle(new Pen(Color.FromArgb((int)(opacity * 255), BaseColor), 1), RectSize);
					}
				}

				//if the keyboard focus is on this image draw the focus rectangle around the caption
				if (this == Parent.KeyboardFocusedImage)
				{
					e.Graphics.DrawRectangle(Parent.KeyboardFocusPen, captionRectangle);
				}
			}

			//if the images arent being dragged draw the caption otherwise screw them.
			if (parent.ShowImageCaption == true && IsDragged==false)
			{
				e.Graphics.DrawString(Caption, Font, new SolidBrush(CaptionColor), captionRectangle, CaptionFormat);
			}

			//reset rotation
			e.Graphics.ResetTransform();
			ia.Dispose();
		}
		#endregion
		//-----

		#region Selection
		/// <summary>
		/// Selects the image
		/// </summary>
		public void Select()
		{
			// The change event fires only when membership actually changes, so selecting twice
			// raises it once.
			if (Parent.Selection.Contains(this) == false)
			{
				Parent.Selection.Add(this);
				Parent.Box_SelectedIndexChanged(Parent, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Deselects the image
		/// </summary>
		public void Deselect()
		{
			if (Parent.Selection.Contains(this) == true)
			{
				Parent.Selection.Remove(this);
				Parent.Box_SelectedIndexChanged(Parent, EventArgs.Empty);
			}
		}
		#endregion
		//-----

		#region Dispose
		/// <summary>
		/// Disposes of this Class.
		/// </summary>
		public void Dispose()
		{
			// The parent is cleared first. After Dispose, the members that read Parent or parent
			// can no longer be used.
			parent = null;

			lock (lockObject)
			{
				// The image is disposed under the lock so it cannot be freed while a draw holding
				// the lock is using it.
				if (this.image != null)
				{
					this.image.Dispose();
				}
			} 

			if(captionFormat != null)
			{
				captionFormat.Dispose();
			}

			newImageToMakeFromFile = null;
		}
		#endregion
		//-----	

		#endregion
		//-----

		#endregion
	}
}
