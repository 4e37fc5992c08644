// Marker attributes that the decompiled files carry under renamed names and that no file declares:
// [Kind(n)] and [BinaryData(...)] hold the compiler's nullable-context and nullable flags (the
// compiler reserves the real names), [amo] marks a property-changed raiser, and [StaticField] a
// static field. They carry their values and change no behaviour.
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class KindAttribute : Attribute
{
    public readonly byte Flag;

    public KindAttribute(byte flag)
    {
        Flag = flag;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false)]
internal sealed class BinaryDataAttribute : Attribute
{
    public readonly byte[] Flags;

    public BinaryDataAttribute(byte flag)
    {
        Flags = new[] { flag };
    }

    public BinaryDataAttribute(byte[] flags)
    {
        Flags = flags;
    }
}

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class amoAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, Inherited = false)]
internal sealed class StaticFieldAttribute : Attribute
{
}
