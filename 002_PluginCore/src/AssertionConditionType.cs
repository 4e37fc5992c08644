/// <summary>
/// The condition type that an AssertionConditionAttribute puts on a method parameter.
/// </summary>
public enum AssertionConditionType
{
}
