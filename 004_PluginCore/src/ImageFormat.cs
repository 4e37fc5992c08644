/// <summary>
/// Image encodings; Unknown is zero, so an unset value defaults to it.
/// </summary>
internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2,
}
