/// <summary>
/// Converts image bytes for an ImageFormat and reports through the out flag whether conversion
/// happened.
/// </summary>
internal interface IImageTransformer
{
    byte[] ConvertImage(byte[] data, ImageFormat format, out bool converted);
}
