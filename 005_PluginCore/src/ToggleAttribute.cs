using System;

/// <summary>
/// Marks a property with a fixed enabled flag read through IsEnabled.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ToggleAttribute : Attribute
{
    private readonly bool _canSelected;
    public ToggleAttribute(bool selected)
    {
        _canSelected = selected;
    }

    public bool IsEnabled()
    {
        return _canSelected;
    }
}
