/*
 * Attribute allowed on any target that stores one boolean flag, returned unchanged by IsEnabled.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class LocalizationRequiredAttribute : Attribute
{
    readonly bool enabled;

    public LocalizationRequiredAttribute(bool enabled)
    {
        this.enabled = enabled;
    }

    public bool IsEnabled()
    {
        return enabled;
    }
}
