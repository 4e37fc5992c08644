/*
 * Method attribute that may appear several times on one method, each instance carrying a required
 * name and an enabled flag fixed at construction.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class ContractAnnotationAttribute : Attribute
{
	public ContractAnnotationAttribute([NotNull] string name, bool enabled)
	{
		this.name = name;
		this.enabled = enabled;
	}

	[NotNull]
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
