using System;

/// <summary>
/// Marks a struct whose fields are all readonly (Segment).
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class IsReadOnlyAttribute : Attribute
{
}
