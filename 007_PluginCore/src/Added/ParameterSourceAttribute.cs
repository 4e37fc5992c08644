using System;

/// <summary>
/// Marks a parameter or property as the source of an attribute's text. A marker only: nothing reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
internal sealed class ParameterSourceAttribute : Attribute
{
}
