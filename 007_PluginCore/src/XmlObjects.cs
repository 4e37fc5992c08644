/*
 * Describes the columns of a parameter table and the parameters they show. ParameterDescriptor
 * keeps a CLR type plus a raw type name. That name is set either from an EnumTypeIParam value
 * through a fixed key table or passed in directly. Its Name property derives the displayed name
 * from the raw name, IsNullable and Kind. ColumnDefinition pairs a descriptor with display flags
 * and a default value.
 */
using System;

/// <summary>
/// Column of a parameter table.
/// </summary>
internal sealed class ColumnDefinition
{
    public string Title;
    public ParameterDescriptor Definition;
    public string Hint;
    /// <summary>
    /// Columns are visible unless set otherwise; the other flags default to false.
    /// </summary>
    public bool IsVisible = true;
    public bool IsReadOnly;
    public bool IsHidden;
    public object DefaultValue;
}

/// <summary>
/// Parameter for rule pattern
/// </summary>
internal sealed class ParameterDescriptor
{
    private readonly Type _Type;
    public string Caption;
    public bool IsNullable;
    public bool IsGeneric;
    public bool IsOptional;
    public EnumTypeParam Kind;
    public string Hint;
    public string Description;
    public Type ElementType;
    private string _RawName;

    public ParameterDescriptor(Type type, string caption, EnumTypeIParam typeParam, bool isNullable = false)
    {
        _Type = type;
        // This constructor always sets Kind to None and leaves IsGeneric false and ElementType
        // null.
        Kind = EnumTypeParam.None;
        IsNullable = isNullable;
        Caption = caption;
        switch (typeParam)
        {
            case EnumTypeIParam.Text:
                SetRawName(ResourceDecoder.GetString(1125839805));
                return;
            case EnumTypeIParam.Integer:
                SetRawName(ResourceDecoder.GetString(1125793365));
                return;
            case EnumTypeIParam.Number:
                SetRawName(ResourceDecoder.GetString(1125839372));
                return;
            case EnumTypeIParam.YesNo:
                SetRawName(ResourceDecoder.GetString(1125839430));
                return;
            case EnumTypeIParam.ElementId:
                SetRawName(ResourceDecoder.GetString(1125839436));
                return;
            case EnumTypeIParam.Guid:
                SetRawName(ResourceDecoder.GetString(1125839755));
                return;
            case EnumTypeIParam.Date:
                SetRawName(ResourceDecoder.GetString(1125790162));
                return;
            // Length reads the same key as Number, so both produce the same raw name.
            case EnumTypeIParam.Length:
                SetRawName(ResourceDecoder.GetString(1125839372));
                return;
            case EnumTypeIParam.List:
                SetRawName(ResourceDecoder.GetString(1125813639));
                return;
        }
        // Any EnumTypeIParam value not listed above ends here with an ArgumentException.
        throw new ArgumentException();
    }

    public ParameterDescriptor(Type type, string caption, string rawName, EnumTypeParam kind, bool isNullable = false, Type elementType = null)
    {
        _Type = type;
        SetRawName(rawName);
        Caption = caption;
        Kind = kind;
        IsNullable = isNullable;
        ElementType = elementType;
    }

    public Type GetClrType()
    {
        return _Type;
    }

    public Type[] GetPairTypes()
    {
        // Non-generic descriptors get an empty array. For generic ones, the type needs at least
        // two generic arguments, as Dictionary<string, int> gives [string, int]; otherwise the
        // indexing throws.
        if (!IsGeneric)
        {
            return new Type[0];
        }
        Type first = GetClrType().GetGenericArguments()[0];
        Type second = GetClrType().GetGenericArguments()[1];
        return new Type[] { first, second };
    }

    public string Name
    {
        get
        {
            // The nullable check comes first, so a nullable list descriptor returns the wrapped
            // raw name rather than the list replacement below.
            if (IsNullable)
            {
                return ResourceDecoder.GetString(1125839734) + GetRawName() + ResourceDecoder.GetString(1125826468);
            }
            // Descriptors built from EnumTypeIParam.List have Kind None and this raw name, so they
            // display the replacement name here.
            if (Kind == EnumTypeParam.None && GetRawName() == ResourceDecoder.GetString(1125813639))
            {
                return ResourceDecoder.GetString(1125839719);
            }
            return GetRawName();
        }
    }

    public string GetRawName()
    {
        return _RawName;
    }

    private void SetRawName(string rawName)
    {
        _RawName = rawName;
    }
}
