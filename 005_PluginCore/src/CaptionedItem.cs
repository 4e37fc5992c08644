/// <summary>
/// Holds a caption string behind a get and set method pair.
/// </summary>
sealed class CaptionedItem : NamedBase
{
    private string _Caption;

    public string GetCaption()
    {
        return _Caption;
    }

    public void SetCaption(string caption)
    {
        _Caption = caption;
    }
}
