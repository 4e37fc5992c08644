/// <summary>
/// Plain value type holding four strings, all set by the constructor and writable afterwards;
/// assigning it copies all four references.
/// </summary>
public struct LabelSet
{
    public string Label;
    public string Caption;
    public string Source;
    public string Target;

    public LabelSet(
        string label, string caption, string source, string target)
    {
        this.Label = label;
        this.Caption = caption;
        this.Source = source;
        this.Target = target;
    }
}
