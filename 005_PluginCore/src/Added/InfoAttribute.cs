using System;

// Moved out of Annotations.cs.

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
public sealed class InfoAttribute : Attribute
{
}
