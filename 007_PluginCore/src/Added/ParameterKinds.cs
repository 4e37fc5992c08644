// The parameter kinds that ParameterDescriptor (XmlObjects.cs) is built from.

/// <summary>
/// The simple kinds that ParameterDescriptor maps to a raw type name.
/// </summary>
internal enum EnumTypeIParam
{
    Text,
    Integer,
    Number,
    YesNo,
    ElementId,
    Guid,
    Date,
    Length,
    List
}

/// <summary>
/// The kind of a descriptor whose raw name is given directly; None for the simple kinds.
/// </summary>
internal enum EnumTypeParam
{
    None
}
