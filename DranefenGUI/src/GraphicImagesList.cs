/*
 * Keeps an ordered list of GraphicImage objects and, unless built as a selection list, reports
 * each add, insert, remove and clear to its holder through OnAdd, OnRemove and OnClear. The
 * overloads without a reposition flag pass true, and the holder receives the flag unchanged. A
 * selection list only stores references, so its changes never reach the holder.
 */
namespace Dranefen.GUI
{
	using System;
	using System.Collections.Generic;
	using System.Collections;

    public sealed class GraphicImagesList : IEnumerable<GraphicImage>
    {
        List<GraphicImage> list = new List<GraphicImage>();
        IGraphicImagesListHolder parent;
        /// <summary>
        /// When true, none of the mutators notify the holder, and Clear(true) skips disposing the
        /// images.
        /// </summary>
        bool isSelection;

        public GraphicImagesList(IGraphicImagesListHolder parent, bool isSelection)
        {
            this.parent = parent;
            this.isSelection = isSelection;
        }

        //indexer
        public GraphicImage this[int index]
        {
            get { return list[index]; }
        }

        //properties
        public IGraphicImagesListHolder Parent
        {
            get { return this.parent; }
        }
        public int Count
        {
            get { return this.list.Count; }
        }

        //methods
        public int Add(GraphicImage image)
        {
            return Add(image, true);
        }
        public int Add(GraphicImage image, bool reposition)
        {
            // The holder is notified after the change, so it sees the image already present; the
            // return value is its index, for example 2 when the list held two images.
            this.list.Add(image);
            if (!isSelection)
                Parent.OnAdd(image, reposition);
            return this.list.Count - 1;
        }
        public void Insert(int index, GraphicImage image)
        {
            Insert(index, image, true);
        }
        public void Insert(int index, GraphicImage image, bool reposition)
        {
            this.list.Insert(index, image);
            if (!isSelection)
                Parent.OnAdd(image, reposition);
        }
        public void Remove(GraphicImage image)
        {
            Remove(image, true);
        }
        public void Remove(GraphicImage image, bool reposition)
        {
            bool result = list.Remove(image);
            if (!isSelection)
                Parent.OnRemove(image, reposition);
        }
        public void RemoveAt(int index)
        {
            RemoveAt(index, true);
        }
        public void RemoveAt(int index, bool reposition)
        {
            // The image is read before removal so the holder can be told which object left; an
            // out-of-range index throws before any change or notification.
            GraphicImage image = this.list[index];
            list.RemoveAt(index);
            if (!isSelection)
                Parent.OnRemove(image, reposition);
        }
        public void Clear()
        {
            // Plain Clear keeps the images alive; only Clear(true) on a non-selection list
            // disposes them first.
            Clear(false);
        }
        public void Clear(bool disposeImages)
        {
            if (disposeImages)
                if (!this.isSelection)
                    DisposeImages();
            list.Clear();
            if (!isSelection)
                Parent.OnClear();
        }
        public int IndexOf(GraphicImage image)
        {
            return list.IndexOf(image);
        }
        public bool Contains(GraphicImage image)
        {
            return list.Contains(image);
        }

        /// <summary>
        /// Disposes every image through Memory.DisposeObject but leaves them in the list, so the
        /// list still holds the disposed objects until it is cleared.
        /// </summary>
        public void DisposeImages()
        {
            foreach (GraphicImage image in this.list)
                Dranefen.General.Memory.DisposeObject(image);
        }

        #region IEnumerable<GraphicImage> Members

        public IEnumerator<GraphicImage> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
    }
}
