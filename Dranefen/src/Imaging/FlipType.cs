namespace Dranefen.Imaging
{
    /// <summary>
    /// Mirroring of an image. The plug-ins name the same values Horizontal, Vertical and Both.
    /// </summary>
    public enum FlipType
    {
        None,
        FlipHorizontal,
        FlipVertical,
        FlipHorizontalVertical,
        Horizontal = FlipHorizontal,
        Vertical = FlipVertical,
        Both = FlipHorizontalVertical
    }
}
