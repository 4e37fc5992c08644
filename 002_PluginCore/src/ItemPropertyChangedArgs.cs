using System;

/// <summary>
/// Tells which item of a collection changed and which of its properties.
/// </summary>
public sealed class ItemPropertyChangedArgs : EventArgs
{
    public ItemPropertyChangedArgs(object item, string propertyName)
    {
        Item = item;
        PropertyName = propertyName;
    }

    public object Item { get; }

    public string PropertyName { get; }
}
