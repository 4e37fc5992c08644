using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LabelAttribute7 : Attribute
{
	private readonly string label;

	public LabelAttribute7([NotNull] string F)
	{ label = F; }

	[CanBeNullAttribute]
	public string Label
	{
		get { return label; }
	}
}
