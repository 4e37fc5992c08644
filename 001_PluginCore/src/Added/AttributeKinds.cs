// The values that ParameterKindAttribute and ProviderBindingAttribute carry, declared nowhere in
// the first commit (ProviderBindingAttribute's ServiceKey is 002's ServiceKey.cs). An attribute's
// constructor takes constants only, so each is an enum; no line reads one of their members, so
// none is declared.

public enum ArgumentKind
{
}

public enum LifetimeScope
{
}
