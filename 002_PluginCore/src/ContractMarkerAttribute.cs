using System;

/// <summary>
/// Marks a computed property (such as a vector's swizzle XY) that serializers leave out:
/// DataMemberContractResolver, ArchiveExporter and CodeGenerator skip members that carry it.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
public sealed class ContractMarkerAttribute : Attribute
{
}
