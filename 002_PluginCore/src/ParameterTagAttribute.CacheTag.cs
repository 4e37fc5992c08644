/// <summary>
/// The tag a ParameterTagAttribute puts on a method parameter.
/// </summary>
public enum CacheTag
{
}
