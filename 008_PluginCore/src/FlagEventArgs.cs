/*
 * Event arguments carrying two flags: whether something is valid and whether it changed.
 */
using System;

internal sealed class FlagEventArgs : EventArgs
{
    public bool IsValid;
    public bool IsChanged;
}
