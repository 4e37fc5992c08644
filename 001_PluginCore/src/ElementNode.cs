/// <summary>
/// Starts as a ring of one: Parent and Next point back to the node itself and Link is null, and
/// only Parent and Link are annotated as nullable.
/// </summary>
[NullableContext(1)]
[Nullable(0)]
internal sealed class ElementNode
{
    public ModelSource Source;

    [Nullable(2)]
    public ElementNode Parent;

    public ElementNode Next;

    public ModelOwner Owner;

    [Nullable(2)]
    public LinkedModel Link;

    public ElementNode(ModelSource source, ModelOwner owner)
    {
        Source = source;
        Owner = owner;
        Parent = this;
        Next = this;
        Link = null;
    }
}
