using System;

/// <summary>
/// Marks a class with a layer flag (Stencil, SpaceNode); carries the flag and nothing else.
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
internal sealed class LayerAttribute : Attribute
{
    public LayerAttribute(byte flag)
    {
        Flag = flag;
    }

    public byte Flag { get; }
}
