/*
 * Completion event data, hidden from COM: success and cancelled flags, an item result and a
 * message.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class StatusEventArgs : EventArgs
{
    public bool IsSuccess;
    public bool IsCancelled;
    public ItemData Result;
    public string Message;
}
