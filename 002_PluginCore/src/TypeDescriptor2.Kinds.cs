/// <summary>
/// How an exported value is shaped: one value, a sequence, an enum or a string.
/// </summary>
internal enum CollectionKind
{
    Single,
    Sequence,
    Enum,
    String
}

/// <summary>
/// The value and element types a generated client contract describes.
/// </summary>
internal enum MessageCategory
{
    Undefined,
    Void,
    Boolean,
    Integer,
    Long,
    Float,
    Double,
    String,
    DateTime,
    Binary,
    FamilyInstance,
    Group,
    Level,
    RevitLinkType,
    Space,
    WallType,
    DuctSystemType,
    HostObject
}
