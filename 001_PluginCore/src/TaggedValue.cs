/// <summary>
/// Pairs an arbitrary value with a string label; both are set only by the constructor and read back
/// through GetValue and GetLabel.
/// </summary>
public sealed class TaggedValue
{
    private object data;
    private string label;

    public TaggedValue(object data, string label)
    {
        this.data = data;
        this.label = label;
    }

    public object GetValue()
    {
        return data;
    }

    public string GetLabel()
    {
        return label;
    }
}
