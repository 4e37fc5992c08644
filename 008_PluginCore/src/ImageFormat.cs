/// <summary>
/// Image formats; Unknown is 0, which is the default of an unset field.
/// </summary>
internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2,
}
