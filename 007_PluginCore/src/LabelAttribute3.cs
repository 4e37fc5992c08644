/*
 * Attribute for constructors, methods, properties and delegates that stores one string and returns
 * it through Label.
 */
using System;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
public sealed class LabelAttribute3 : Attribute
{
	private readonly string File;

	public LabelAttribute3([NotNull] string file)
	{
		this.File = file;
	}

	[NotNull]
	public string Label => File;
}
