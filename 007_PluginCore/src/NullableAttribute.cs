/*
 * Defines an attribute that stores a byte array payload, either wrapping a single byte or keeping
 * the given array reference, on classes, members, parameters, return values and generic
 * parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
[Embedded]
internal sealed class NullableAttribute : Attribute
{
    public readonly byte[] Payload;

    public NullableAttribute(byte value)
    {
        this.Payload = new byte[] { value };
    }

    public NullableAttribute(byte[] value)
    {
        this.Payload = value;
    }
}
