/// <summary>
/// The two values that MeansImplicitUseAttribute and UsedImplicitlyAttribute pair: what kind of use
/// they mark, and which targets it covers (ImplicitUseTargetFlags.WithMembers: the target and its members).
/// </summary>
public enum ImplicitUseKindFlags
{
}

public enum ImplicitUseTargetFlags
{
    WithMembers
}
