/// <summary>
/// Holds a string key with a string value as a plain mutable struct.
/// </summary>
public struct NameValuePair
{
    public string Key;
    public string Value;
    public NameValuePair(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
