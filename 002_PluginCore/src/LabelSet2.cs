/// <summary>
/// Plain holder of four strings with no checks; any field may be null.
/// </summary>
public struct LabelSet2
{
    public string Head;
    public string Body;
    public string Tail;
    public string Extra;

    public LabelSet2(string head, string body, string tail, string extra)
    {
        Head = head;
        Body = body;
        Tail = tail;
        Extra = extra;
    }
}
