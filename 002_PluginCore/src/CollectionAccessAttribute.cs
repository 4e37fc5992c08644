using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
public sealed class CollectionAccessAttribute : Attribute
{
    private readonly Callback handler;

    /// <summary>
    /// Keeps the callback given at the declaration site so that it can be read back through
    /// reflection.
    /// </summary>
    public CollectionAccessAttribute(Callback handler)
    {
        this.handler = handler;
    }

    public Callback GetHandler()
    {
        return handler;
    }
}
