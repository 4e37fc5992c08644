using System;
using System.Runtime.InteropServices;

/// <summary>
/// Progress and session lookups for the web view; progress calls are dropped when no callback is
/// set.
/// </summary>
[ComVisible(false)]
public sealed class ClientServiceHandler : IProgressReporter
{
    internal Action<double> ProgressCallback;
    internal Action CloseCallback;

    /// <summary>
    /// The session's access token, which the page reads as its auth value.
    /// </summary>
    public string GetTitle()
    {
        return AppSession.GetTokenValue();
    }

    /// <summary>
    /// The page asks to close the program; the owner of the view decides what closes.
    /// </summary>
    public void Start()
    {
        CloseCallback?.Invoke();
    }
    public int? GetIndex()
    {
        return AppSession.GetCurrentSiteId();
    }

    public void UpdateProgress(double progress)
    {
        // The callback is copied to a local before the null check, so a concurrent reset cannot
        // turn into a null invocation.
        var errorMessage = ProgressCallback;
        if (errorMessage == null)
        {
            return;
        }
        errorMessage(progress);
    }
}
