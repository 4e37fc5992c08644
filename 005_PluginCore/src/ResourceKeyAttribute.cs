/*
 * Marks methods, properties, fields or parameters with a resource key string, stored as given and
 * read back through Key.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class ResourceKeyAttribute : Attribute
{
    private readonly string key;

    public ResourceKeyAttribute([NotNull] string key)
    {
        this.key = key;
    }

    [CanBeNullAttribute]
    public string Key
    {
        get { return key; }
    }
}
