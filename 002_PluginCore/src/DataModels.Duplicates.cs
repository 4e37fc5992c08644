using System;

internal enum ImageFormat
{
    /// <summary>
    /// Zero is the default value of the enum, so an unset format reads as Unknown.
    /// </summary>
    Unknown = 0,
    Jpg = 1,
    Png = 2,
}

internal sealed class Margins
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
}

internal sealed class StatusEventArgs : EventArgs
{
    public bool IsChanged;
    public bool IsReadOnly;
}

internal sealed class TextPair
{
    public string Key;
    public string Value;
}

internal sealed class ProjectionTransform
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// Check IsValid before using the bounds; an empty box keeps all four values at zero.
    /// </summary>
    public bool IsValid;
}
