using System;

/// <summary>
/// May be applied more than once to a class, one target type per use.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[ExpectedType(typeof(Attribute))]
public sealed class ExpectedTypeAttribute : Attribute
{
	private readonly Type targetType;

	[Data]
	public Type TargetType => targetType;

	public ExpectedTypeAttribute([Data] Type t)
	{
		targetType = t;
	}
}
