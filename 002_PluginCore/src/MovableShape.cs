/// <summary>
/// A shape with start and end points, a bounding extent, a sort order and an accumulated transform
/// called the trail. Translate moves the points and the extent by one offset and records the same
/// offset in the trail by multiplying it with a translation. The fields start at zero or empty so
/// that Translate works without any setup. SetExtent can store null, and Translate then moves only
/// the points and the trail. Example: an extent from (0,0) to (2,1) shifted by (3,4) becomes (3,4)
/// to (5,5).
/// </summary>
internal sealed class MovableShape
{
    private int sortOrder;
    private Double2 startPoint = Double2.Zero();
    private Double2 endPoint = Double2.Zero();
    private Bounds2D extent = new Bounds2D();
    private AffineTransform trail = new AffineTransform();

    public Double2 GetStartPoint()
    {
        return startPoint;
    }

    public void SetStartPoint(Double2 value)
    {
        startPoint = value;
    }

    public Double2 GetEndPoint()
    {
        return endPoint;
    }

    public void SetEndPoint(Double2 value)
    {
        endPoint = value;
    }

    public Bounds2D GetExtent()
    {
        return extent;
    }

    public void SetExtent(Bounds2D value)
    {
        extent = value;
    }

    public AffineTransform GetTrail()
    {
        return trail;
    }

    public void SetTrail(AffineTransform value)
    {
        trail = value;
    }

    public int GetSortOrder()
    {
        return sortOrder;
    }

    public void SetSortOrder(int value)
    {
        sortOrder = value;
    }

    public void Translate(Double2 offset)
    {
        SetStartPoint(GetStartPoint() + offset);
        SetEndPoint(GetEndPoint() + offset);
        GetTrail().Multiply(AffineTransform.CreateTranslation(offset.X, offset.Y));
        if (GetExtent() != null)
        {
            GetExtent().Min += offset;
            GetExtent().Max += offset;
        }
    }
}
