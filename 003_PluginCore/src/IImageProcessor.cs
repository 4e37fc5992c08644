internal interface IImageProcessor
{
    /// <summary>
    /// converted reports whether the returned bytes differ in format from the input; it must be
    /// assigned on every path.
    /// </summary>
    byte[] ProcessImage(byte[] data, ImageFormat format, out bool converted);
}
