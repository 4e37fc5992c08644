/*
 * Class attribute holding an owner name and an owner type, both set once in the constructor;
 * AllowMultiple lets one class carry several such pairs.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class AspChildControlTypeAttribute : Attribute
{
    private readonly string _ownerName;
    private readonly Type _ownerType;

    public AspChildControlTypeAttribute([NotNull] string ownerName, [NotNull] Type ownerType)
    {
        _ownerName = ownerName;
        _ownerType = ownerType;
    }

    [NotNull]
    public string OwnerName
    {
        get { return _ownerName; }
    }

    [NotNull]
    public Type OwnerType
    {
        get { return _ownerType; }
    }
}
