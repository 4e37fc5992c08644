using System;

// Marker attributes that the part's attribute classes carry on their parameters and properties
// ([IgnoreAttribute2], [MetadataTagAttribute2]; [Info] is DataAttribute, see InfoAttribute.cs). They hold no data; nothing reads them.

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Parameter)]
public sealed class IgnoreAttribute2 : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
internal sealed class MetadataTagAttribute2 : Attribute
{
}
