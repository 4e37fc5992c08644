/*
 * Attribute for attribute classes that records one required base type, given once and exposed
 * read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[BaseTypeRequired(typeof(Attribute))]
public sealed class BaseTypeRequiredAttribute : Attribute
{
	private readonly Type targetType;

	[NotNull]
	public Type TargetType => targetType;

	public BaseTypeRequiredAttribute([NotNull] Type t)
	{
		targetType = t;
	}
}
