/*
 * Attribute for any target, not inherited, marked for implicit use with its members, that stores
 * one tag string.
 */
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
[MeansImplicitUse(ImplicitUseTargetFlags.WithMembers)]
public sealed class PublicAPIAttribute : Attribute
{
	private readonly string _tag;

	public PublicAPIAttribute([NotNull] string tag)
	{
		_tag = tag;
	}

	[CanBeNull]
	public string Tag => _tag;
}
