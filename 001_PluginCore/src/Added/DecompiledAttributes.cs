// A marker attribute that the classes carry: [Kind(n)] holds the compiler's nullable-context flag
// (the compiler reserves NullableContextAttribute for itself). It carries its value and changes no
// behaviour.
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
