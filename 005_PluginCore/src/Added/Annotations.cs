using System;

// Marker attributes that the part's attribute classes carry on their parameters and properties
// ([Info], [IgnoreAttribute2], [MetadataTagAttribute2]). They hold no data; nothing reads them.

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
public sealed class InfoAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Parameter)]
public sealed class IgnoreAttribute2 : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
internal sealed class MetadataTagAttribute2 : Attribute
{
}
