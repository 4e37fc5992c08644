using System;

// A marker attribute that the attribute classes carry on their properties ([CanBeNullAttribute]).
// It holds no data; nothing reads it.

/// <summary>
/// Marks a property whose value may be null (an attribute's optional text); NotNullAttribute marks
/// the never-null ones.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Parameter)]
public sealed class CanBeNullAttribute : Attribute
{
}
