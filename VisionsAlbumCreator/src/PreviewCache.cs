using System.Collections.Generic;
using System.Drawing;
using Dranefen.PluginsInterface.AutoDesigner;

/// <summary>
/// Keeps the rendered previews of the pages within a size limit: when a new preview doesn't fit,
/// the least recently used ones are dropped and disposed.
/// </summary>
internal sealed class PreviewCache
{
    private readonly long maximumBytes;
    private long usedBytes;
    private readonly Dictionary<Page, Bitmap> previews = new Dictionary<Page, Bitmap>();
    private readonly LinkedList<Page> usage = new LinkedList<Page>();

    /// <summary>
    /// Creates a cache holding at most the given number of bytes of bitmap data.
    /// </summary>
    public PreviewCache(long maximumBytes)
    {
        this.maximumBytes = maximumBytes;
    }

    /// <summary>
    /// Returns the preview of the page, or null if none is kept.
    /// </summary>
    public Bitmap Get(Page page)
    {
        Bitmap preview;
        if (!previews.TryGetValue(page, out preview))
        {
            return null;
        }
        usage.Remove(page);
        usage.AddLast(page);
        return preview;
    }

    /// <summary>
    /// Keeps the preview of the page, replacing any older one; a preview larger than the whole
    /// cache is not kept.
    /// </summary>
    public void Put(Page page, Bitmap preview)
    {
        Remove(page);
        long size = SizeOf(preview);
        if (size > maximumBytes)
        {
            return;
        }
        while (usedBytes + size > maximumBytes && usage.Count > 0)
        {
            Remove(usage.First.Value);
        }
        previews[page] = preview;
        usage.AddLast(page);
        usedBytes += size;
    }

    /// <summary>
    /// Drops and disposes the preview of the page.
    /// </summary>
    public void Remove(Page page)
    {
        Bitmap preview;
        if (previews.TryGetValue(page, out preview))
        {
            previews.Remove(page);
            usage.Remove(page);
            usedBytes -= SizeOf(preview);
            preview.Dispose();
        }
    }

    /// <summary>
    /// Drops and disposes every preview.
    /// </summary>
    public void Clear()
    {
        foreach (Bitmap preview in previews.Values)
        {
            preview.Dispose();
        }
        previews.Clear();
        usage.Clear();
        usedBytes = 0;
    }

    private static long SizeOf(Bitmap bitmap)
    {
        return (long)bitmap.Width * bitmap.Height * 4;
    }
}
