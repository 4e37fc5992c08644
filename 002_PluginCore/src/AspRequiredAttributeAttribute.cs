/*
 * Attribute allowed on classes, more than once per class, that keeps the string passed to its
 * constructor and returns it from ArgumentValue.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class AspRequiredAttributeAttribute : Attribute
{
    private readonly string _argumentValue;

    public AspRequiredAttributeAttribute([NotNull] string argumentValue)
    {
        _argumentValue = argumentValue;
    }

    [NotNull]
    public string ArgumentValue
    {
        get { return _argumentValue; }
    }
}
