namespace Dranefen.Imaging
{
    /// <summary>
    /// Clockwise rotation of an image. The plug-ins name the same values Clockwise_90,
    /// Right_angle (180 degrees) and CounterClockwise_90 (270 degrees).
    /// </summary>
    public enum RotateType
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270,
        Clockwise_90 = Rotate90,
        Right_angle = Rotate180,
        CounterClockwise_90 = Rotate270
    }
}
