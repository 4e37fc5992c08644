/// <summary>
/// Attribute holding one string, repeatable on assemblies, properties and fields; the constructor
/// stores the string and Value returns it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute8 : System.Attribute
{
	private readonly string text;

	public LabelAttribute8([NotNull] string value)
	{
		text = value;
	}

	[NotNull]
	public string Value
	{
		get
		{
			return text;
		}
	}
}
