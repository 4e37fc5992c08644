using System;

// Marker attributes that the attribute classes carry on their parameters and properties
// ([IgnoreAttribute2], [MetadataTagAttribute2]). They hold no data; nothing reads them.

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Parameter)]
public sealed class IgnoreAttribute2 : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
internal sealed class MetadataTagAttribute2 : Attribute
{
}
