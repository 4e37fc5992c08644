using System;

internal sealed class SelectionEventArgs : EventArgs
{
    public bool IsSelected;
    public bool IsConfirmed;
}
