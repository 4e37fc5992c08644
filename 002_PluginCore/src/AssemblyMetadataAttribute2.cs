/*
 * Assembly-level attribute, allowed several times per assembly, that stores a key with an optional
 * value, both read back through Key and Value.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyMetadataAttribute2 : Attribute
{
	private readonly string key;

	private readonly string value;

	/// <summary>
	/// With only a key, Value stays null.
	/// </summary>
	public AssemblyMetadataAttribute2([NotNull] string key)
	{
		this.key = key;
	}

	public AssemblyMetadataAttribute2([NotNull] string key, string value)
	{
		this.key = key;
		this.value = value;
	}

	[NotNull]
	public string Key
	{
		get
		{
			return this.key;
		}
	}

	[CanBeNullAttribute]
	public string Value
	{
		get
		{
			return this.value;
		}
	}
}
