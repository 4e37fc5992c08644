/// <summary>
/// Values are set explicitly, so numbers stay stable if members are reordered.
/// </summary>
internal enum ElementKind : int
{
    Class = 0,
    Enum = 1,
}
