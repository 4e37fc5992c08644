using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class OperationCompletedEventArgs : EventArgs
{
    /// <summary>
    /// IsCompleted and IsCancelled are separate flags, so a handler must check both rather than
    /// infer one from the other.
    /// </summary>
    public bool IsCompleted;
    public bool IsCancelled;
    /// <summary>
    /// Result may be unset when the operation was cancelled or failed; read Message in that case.
    /// </summary>
    public ProjectViewSite Result;
    public string Message;
}
