using System;

/// <summary>
/// Thrown by a download's completion handler to say that the failure may pass, so the download
/// may be tried again.
/// </summary>
public sealed class TransientException : Exception
{
    public TransientException(string message) : base(message)
    {
    }
}
