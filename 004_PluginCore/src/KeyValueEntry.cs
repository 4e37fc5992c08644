internal sealed class KeyValueEntry
{
    public string Key;
    public string Value;
}
