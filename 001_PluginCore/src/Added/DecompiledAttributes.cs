// Marker attributes that the decompiled files carry under renamed names and that no file declares:
// [Kind(n)] holds the compiler's nullable-context flag (the compiler reserves the real name), and
// [amo] marks a property-changed raiser. They carry their values and change no behaviour.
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

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class amoAttribute : Attribute
{
}
