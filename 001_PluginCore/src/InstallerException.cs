using System;

/// <summary>
/// Wraps a failure to download or start the WebView2 setup, so the installer's outer handler can
/// tell it from other errors.
/// </summary>
public sealed class InstallerException : Exception
{
    public InstallerException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
