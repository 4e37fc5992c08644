internal interface IImageConverter
{
    /// <summary>
    /// converted reports whether the bytes were actually re-encoded; when false the returned array
    /// holds the input unchanged.
    /// </summary>
    byte[] Convert(byte[] data, ImageFormat format, out bool converted);
}
