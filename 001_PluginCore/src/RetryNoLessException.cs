using System;

/// <summary>
/// Thrown by a download's stream writer when the stream must be fetched again: the downloader
/// retries instead of reporting the error.
/// </summary>
public sealed class RetryNoLessException : Exception
{
    public RetryNoLessException()
    {
    }
}
