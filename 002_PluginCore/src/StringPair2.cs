/// <summary>
/// A pair of strings with public mutable fields.
/// </summary>
public struct StringPair2
{
    public StringPair2(string first, string second)
    {
        this.First = first;
        this.Second = second;
    }

    public string First;

    public string Second;
}
