/*
 * Marks a property with one boolean, fixed at construction and read through GetFlag.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public sealed class AspTypePropertyAttribute : Attribute
{
    private readonly bool flag;

    public AspTypePropertyAttribute(bool flag)
    {
        this.flag = flag;
    }

    public bool GetFlag()
    {
        return flag;
    }
}
