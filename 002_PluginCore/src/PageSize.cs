/// <summary>
/// A page rectangle in points (Left, Top, Right, Bottom) with the page's rotation in degrees and a
/// margin factor: the converter tool reads it back (PageWriter.RenderBitmap), ShapeFactory scales
/// it, and ReportExporter lays drawings out on it (the ISO A sizes are portrait, in points).
/// </summary>
internal sealed class PageSize
{
    public float Left;
    public float Top;
    public float Right;
    public float Bottom;
    public float Margin = 1;
    private readonly int rotation;

    public PageSize(float left, float top, float right, float bottom, int rotation)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
        this.rotation = ((rotation % 360) + 360) % 360;
    }

    public PageSize(float width, float height) : this(0, 0, width, height, 0)
    {
    }

    public PageSize(PageSize other) : this(other.Left, other.Top, other.Right, other.Bottom, other.rotation)
    {
        Margin = other.Margin;
    }

    public float Width => Right - Left;

    public float Height => Bottom - Top;

    public int GetRotation()
    {
        return rotation;
    }

    /// <summary>
    /// The same page turned by a further 90 degrees: width and height swap.
    /// </summary>
    public PageSize Rotated()
    {
        return new PageSize(Top, Left, Bottom, Right, rotation + 90) { Margin = Margin };
    }

    private static PageSize Iso(int n)
    {
        // A0 is 841 x 1189 mm; each next size halves the longer side.
        double width = 841, height = 1189;
        for (int i = 0; i < n; i++)
        {
            double half = System.Math.Floor(height / 2);
            height = width;
            width = half;
        }
        return new PageSize(MathUtil.MmToPoints((float)width), MathUtil.MmToPoints((float)height));
    }

    public static PageSize PaperA0 => Iso(0);
    public static PageSize PaperA1 => Iso(1);
    public static PageSize PaperA2 => Iso(2);
    public static PageSize PaperA3 => Iso(3);
    public static PageSize PaperA4 => Iso(4);
    public static PageSize PaperA5 => Iso(5);
    public static PageSize PaperA6 => Iso(6);
    public static PageSize PaperA7 => Iso(7);
    public static PageSize PaperA8 => Iso(8);
    public static PageSize PaperA9 => Iso(9);
    public static PageSize PaperA10 => Iso(10);
}
