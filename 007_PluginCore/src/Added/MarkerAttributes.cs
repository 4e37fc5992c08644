using System;

// Marker attributes that the classes carry on their types, constructor parameters and properties.

/// <summary>
/// Marks a type as embedded in this assembly only. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class EmbeddedAttribute : Attribute
{
}

/// <summary>
/// Marks a value that is never null: a parameter, or an attribute's text and the property that
/// returns it. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.GenericParameter)]
internal sealed class NotNullAttribute : Attribute
{
}
