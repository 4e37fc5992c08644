/*
 * Assembly-level attribute, allowed several times per assembly, that stores one key string and one
 * value string as given and exposes them read-only through Key and Value.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute : System.Attribute
{
    private readonly string keyText;
    private readonly string valueText;

    public AssemblyMetadataAttribute([NotNull] string key, [NotNull] string value)
    {
        keyText = key;
        valueText = value;
    }

    [NotNull]
    public string Key
    {
        get { return keyText; }
    }

    [NotNull]
    public string Value
    {
        get { return valueText; }
    }
}
