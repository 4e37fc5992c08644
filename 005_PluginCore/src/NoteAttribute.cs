/*
 * Attribute holding one text label for properties, fields or parameters, read back through Label.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class NoteAttribute : Attribute
{
	public NoteAttribute([NotNull] string label)
	{
		this.label = label;
	}

	[CanBeNullAttribute]
	public string Label
	{
		get
		{
			return this.label;
		}
	}

	private readonly string label;
}
