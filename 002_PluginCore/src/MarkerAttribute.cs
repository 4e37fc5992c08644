using System;

// Marker attributes that the code puts on its types and members. They carry no behaviour of
// their own; VersionAttribute keeps the format version it is given.

[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class MarkerAttribute : Attribute
{
}

/// <summary>
/// Marks a struct whose fields are all readonly (Segment).
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class IsReadOnlyAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class VersionAttribute : Attribute
{
    public VersionAttribute(int version)
    {
        Version = version;
    }

    public int Version { get; }
}
