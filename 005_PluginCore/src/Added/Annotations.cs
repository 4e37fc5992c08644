using System;

// Marker attributes that the attribute classes carry on their parameters and properties
// ([CanBeNullAttribute], [MetadataTagAttribute2]). They hold no data; nothing reads them.

/// <summary>
/// Marks a property whose value may be null (an attribute's optional text); DataAttribute marks
/// the never-null ones.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Parameter)]
public sealed class CanBeNullAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
internal sealed class MetadataTagAttribute2 : Attribute
{
}
