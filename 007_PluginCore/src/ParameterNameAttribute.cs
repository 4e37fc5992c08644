using System;

[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : System.Attribute
{
	private readonly string name;

	[CanBeNull]
	public string ParameterName => name;

	public ParameterNameAttribute([NotNull] string name)
	{
		this.name = name;
	}
}
