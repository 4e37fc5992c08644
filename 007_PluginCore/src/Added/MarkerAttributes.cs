using System;

// Marker attributes that the attribute classes put on their constructor parameters and properties.

/// <summary>
/// Marks a parameter or property as the source of an attribute's text. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
internal sealed class ParameterSourceAttribute : Attribute
{
}

/// <summary>
/// Marks a property as read-only metadata of its attribute. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
internal sealed class ReadOnlyMetadataAttribute : Attribute
{
}

/// <summary>
/// Marks a type as embedded in this assembly only. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class EmbeddedAttribute : Attribute
{
}

/// <summary>
/// Marks a parameter that must not be null. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class NotNullAttribute : Attribute
{
}

/// <summary>
/// Marks how far an attribute's usage reaches (TagAttribute2). A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class ScopeAttribute : Attribute
{
	public ScopeAttribute(ScopeKind kind)
	{
	}
}

internal enum ScopeKind
{
	WithMembers
}
