/// <summary>
/// Value pair of a label and its text, set together by the constructor.
/// </summary>
public struct LabelText
{
    public string Label;
    public string Text;

    public LabelText(string label, string text)
    {
        Label = label;
        Text = text;
    }
}
