/// <summary>
/// An item of a collection and the name of its property that changed (the value and the tag that
/// the collection's ItemPropertyChanged passes on); both are stored as given and may be null.
/// </summary>
public sealed class ItemPropertyChange
{
    private object value;
    private string tag;

    public ItemPropertyChange(object value, string tag)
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
