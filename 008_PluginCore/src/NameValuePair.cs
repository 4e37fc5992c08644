/// <summary>
/// Mutable string name and value pair, the entry type of ILogHandler.
/// </summary>
internal sealed class NameValuePair
{
    public string Name;
    public string Value;
}
