/// <summary>
/// Holds three string parts and renders them head, middle, tail, with the same decoded separator
/// between each pair.
/// </summary>
internal sealed class CompositeKey
{
    public string Head;

    public string Middle;

    public string Tail;

    public override string ToString() => this.Head + ResourceDecoder.GetString(1125781711) + this.Middle + ResourceDecoder.GetString(1125781711) + this.Tail;
}
