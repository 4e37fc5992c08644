/*
 * Attribute that attaches a text string to an assembly, property or field; more than one may be
 * applied to the same target.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class TextAttribute : Attribute
{
	private readonly string text;

	public TextAttribute([NotNull] string text)
	{
		this.text = text;
	}

	[NotNull]
	public string Text
	{
		get
		{
			return this.text;
		}
	}
}
