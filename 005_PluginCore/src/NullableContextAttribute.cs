/*
 * Attaches a single byte, kept unchanged in Value, to a class, struct, method, interface or
 * delegate, at most once and without inheritance.
 */
using System;

[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Struct |
    AttributeTargets.Method |
    AttributeTargets.Interface |
    AttributeTargets.Delegate,
    AllowMultiple = false, Inherited = false)]
[EmbeddedAttribute]
internal sealed class NullableContextAttribute : System.Attribute
{
    public readonly byte Value;
    public NullableContextAttribute(byte buffer)
    {
        Value = buffer;
    }
}
