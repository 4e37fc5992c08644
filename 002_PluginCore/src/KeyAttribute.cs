/*
 * Method-only attribute that keeps the string key passed to its constructor and exposes it
 * read-only through Key.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class KeyAttribute : Attribute
{
    private readonly string key;

    public KeyAttribute([NotNull] string key)
    {
        this.key = key;
    }

    [CanBeNullAttribute]
    public string Key
    {
        get
        {
            return key;
        }
    }
}
