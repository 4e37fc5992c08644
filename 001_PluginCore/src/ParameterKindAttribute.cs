/*
 * Tags a method parameter with an ArgumentKind that can be read later through GetKind.
 */
using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterKindAttribute : Attribute
{
    public ParameterKindAttribute(ArgumentKind sourceProperty)
    {
        this.kind = sourceProperty;
    }

    private readonly ArgumentKind kind;

    public ArgumentKind GetKind()
    {
       return this.kind;
    }
}
