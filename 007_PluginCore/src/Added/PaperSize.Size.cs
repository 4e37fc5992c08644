/// <summary>
/// The size-only constructor that PaperSize's A0-A10 fields call: a page from the origin.
/// </summary>
internal sealed partial class PaperSize
{
    public PaperSize(float width, float height)
        : this(0f, 0f, width, height)
    {
    }
}
