using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
public sealed class CollectionAccessAttribute : Attribute
{
    private readonly CollectionAccessType handler;

    /// <summary>
    /// Keeps the access kind given at the declaration site so that it can be read back through
    /// reflection.
    /// </summary>
    public CollectionAccessAttribute(CollectionAccessType handler)
    {
        this.handler = handler;
    }

    public CollectionAccessType GetHandler()
    {
        return handler;
    }
}
