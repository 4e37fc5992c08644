/// <summary>
/// The two values a MeansImplicitUseAttribute pairs: what kind of service use it marks, and which
/// handlers it covers (HandlerType.All: the target and its members).
/// </summary>
public enum ServiceKey
{
}

public enum HandlerType
{
    All
}
