// The value that ParameterKindAttribute carries. An attribute's constructor takes constants only,
// so it is an enum; no line reads one of its members, so none is declared.

public enum ArgumentKind
{
}
