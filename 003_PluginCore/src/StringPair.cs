internal sealed class StringPair
{
    public string Key;
    public string Value;
}
