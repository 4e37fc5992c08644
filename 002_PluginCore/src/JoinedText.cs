/// <summary>
/// Holds three strings and renders them joined by semicolon-space separators.
/// </summary>
internal sealed class JoinedText
{
	public string firstPart;

	public string secondPart;

	public string thirdPart;

	public override string ToString()
	{
		return firstPart + "; " + secondPart + "; " + thirdPart;
	}
}
