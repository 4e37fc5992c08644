internal interface IByteTransformer
{
    /// <summary>
    /// changed reports whether the output differs from the input, so callers can skip rewriting
    /// unchanged data.
    /// </summary>
    byte[] Transform(byte[] data, ImageFormat format, out bool changed);
}
