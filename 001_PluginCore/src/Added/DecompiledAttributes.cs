// Marker attributes that the classes carry: [Kind(n)] holds the compiler's nullable-context flag
// (the compiler reserves NullableContextAttribute for itself), and
// [NotifyPropertyChangedInvocator] marks a property-changed raiser. They carry their values and
// change no behaviour.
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
internal sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
{
}
