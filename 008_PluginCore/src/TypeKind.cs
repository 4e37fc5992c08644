/// <summary>
/// Distinguishes class from enum; Class is 0 and therefore the default.
/// </summary>
internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}
