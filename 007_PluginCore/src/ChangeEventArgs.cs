using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class ChangeEventArgs : EventArgs
{
    /// <summary>
    /// Public fields, not properties, so consumers read and write them directly.
    /// </summary>
    public bool isSelected;
    public bool isVisible;
    public ProjectViewSite changedItem;
    public string changeDescription;
}
