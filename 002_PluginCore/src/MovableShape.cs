/// <summary>
/// 2D shape whose endpoints, extent and accumulated transform move together.
/// </summary>
internal sealed class MovableShape
{
    private int sortOrder;
    private Point2D2 startPoint = Point2D2.Zero();
    private Point2D2 endPoint = Point2D2.Zero();
    private BoundingBox4 extent = new BoundingBox4();
    private AffineTransform trail = new AffineTransform();

    public Point2D2 GetStartPoint()
    {
        return startPoint;
    }

    public void SetStartPoint(Point2D2 value)
    {
        startPoint = value;
    }

    public Point2D2 GetEndPoint()
    {
        return endPoint;
    }

    public void SetEndPoint(Point2D2 value)
    {
        endPoint = value;
    }

    public BoundingBox4 GetExtent()
    {
        return extent;
    }

    public void SetExtent(BoundingBox4 value)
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

    /// <summary>
    /// Moves both endpoints and the extent by the offset and also adds the translation to the
    /// trail, so the trail records every move made.
    /// </summary>
    public void Translate(Point2D2 offset)
    {
        SetStartPoint(GetStartPoint() + offset);
        SetEndPoint(GetEndPoint() + offset);
        GetTrail().Multiply(AffineTransform.CreateTranslation(offset.X, offset.Y));
        // The extent may be set to null; in that case only the points and the trail move.
        if (GetExtent() != null)
        {
            GetExtent().Min += offset;
            GetExtent().Max += offset;
        }
    }
}
