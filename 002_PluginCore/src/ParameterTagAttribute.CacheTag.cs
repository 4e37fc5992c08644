/// <summary>
/// The tag a AssertionConditionAttribute puts on a method parameter.
/// </summary>
public enum CacheTag
{
}
