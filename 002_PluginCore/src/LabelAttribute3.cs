/*
 * Attaches a text label to an assembly, property or field, and one target may carry several
 * labels.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute3 : Attribute
{
	private readonly string label;

	public LabelAttribute3([NotNull] string label)
	{
		this.label = label;
	}

	[NotNull]
	public string Label
	{
		get { return label; }
	}
}
