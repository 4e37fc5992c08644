/*
 * Attribute for methods, properties, fields and parameters that carries a single description
 * string, read back through Description.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class FieldDescriptionAttribute : Attribute
{
	private readonly string description;

	public FieldDescriptionAttribute([NotNull] string description)
	{
		this.description = description;
	}

	[CanBeNullAttribute]
	public string Description
	{
		get
		{
			return this.description;
		}
	}
}
