/*
 * Bundles a property name and CLR type with flags worked out once from that type through
 * TypeNames, plus an optional flag and an optional format string. Callers read the flags through
 * the accessors instead of inspecting the type again.
 */
using System;

internal struct TypeDescriptor
{
    public Type ClrType;
    public string Name;
    private readonly bool isBasic;
    private readonly bool isSequence;
    private readonly bool isNullableEnum;
    private readonly bool isNullableValue;
    private readonly bool hasFormat;
    private readonly string format;
    private readonly bool isOptional;

    public TypeDescriptor(string name, Type type, bool optional)
    {
        ClrType = type;
        Name = name;
        isBasic = TypeNames.HasGenericArguments(ClrType);
        isSequence = TypeNames.IsWrapperType(ClrType);
        // Both nullable flags first require TypeNames.IsNullableValue; the second then tests the
        // underlying type with IsSimpleValueType.
        isNullableEnum = TypeNames.IsNullableValue(ClrType) && Nullable.GetUnderlyingType(ClrType).IsEnum;
        isNullableValue = TypeNames.IsNullableValue(ClrType) && TypeNames.IsSimpleValueType(Nullable.GetUnderlyingType(ClrType));
        hasFormat = false;
        format = null;
        isOptional = optional;
    }

    public TypeDescriptor(string name, Type type, bool optional, string valueFormat) : this(name, type, optional)
    {
        // HasFormat is true whenever this constructor is used, even when a null or whitespace
        // format leaves GetFormat returning null.
        hasFormat = true;
        format = string.IsNullOrWhiteSpace(valueFormat) ? null : valueFormat;
    }

    public bool IsBasic()
    {
        return isBasic;
    }

    public bool IsSequence()
    {
        return isSequence;
    }

    public bool IsNullableEnum()
    {
        return isNullableEnum;
    }

    public bool IsNullableValue()
    {
        return isNullableValue;
    }

    public bool IsBasicNonSequence()
    {
        return IsBasic() && !IsSequence();
    }

    public bool HasFormat()
    {
        return hasFormat;
    }

    public string GetFormat()
    {
        return format;
    }

    public bool IsOptional()
    {
        return isOptional;
    }
}
