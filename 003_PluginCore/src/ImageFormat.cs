internal enum ImageFormat
{
    Unknown = 0,
    Jpg = 1,
    Png = 2
}
