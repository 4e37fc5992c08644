/// <summary>
/// Pairs an arbitrary value with a tag; both are stored as given and may be null.
/// </summary>
public sealed class TaggedValue2
{
    private object value;
    private string tag;

    public TaggedValue2(object value, string tag)
    {
        this.value = value;
        this.tag = tag;
    }

    public object GetValue()
    {
        return value;
    }

    public string GetTag()
    {
        return tag;
    }
}
