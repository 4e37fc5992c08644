/// <summary>
/// Overrides only the element and root names.
/// </summary>
public sealed class NamedEntity : ProjectItem
{
	public NamedEntity(string filePath) : base(filePath)
	{
	}

	public override string GetElementName()
	{
		return StringResolver.Decode(344093887);
	}

	public override string GetRootName()
	{
		return StringResolver.Decode(344093914);
	}
}
