using System;

/// <summary>
/// Marks a parameter, field or property whose value is required data (never null); it has no
/// effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue | AttributeTargets.Method | AttributeTargets.Delegate)]
public sealed class DataAttribute : Attribute
{
}
