using System;

/// <summary>
/// Several attributes may mark one method, each with its own name and enabled flag.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class ContractAnnotationAttribute : Attribute
{
	public ContractAnnotationAttribute([Data] string name, bool enabled)
	{
		this.name = name;
		this.enabled = enabled;
	}

	[Data]
	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	private readonly string name;

	private readonly bool enabled;
}
