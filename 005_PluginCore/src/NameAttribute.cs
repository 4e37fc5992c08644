/*
 * Attribute holding one name string; it may repeat on properties, fields and parameters.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class NameAttribute : Attribute
{
	private readonly string name;

	[NotNull]
	public string? Name
	{
		get
		{
			return name;
		}
	}

	public NameAttribute([NotNull] string? name)
	{
		this.name = name;
	}
}
