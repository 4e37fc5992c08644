/// <summary>
/// Holds a segment's origin and target points, bounding box, an AffineMatrix named path, and an
/// order value. Each has its own getter and setter. Translate moves the segment by one offset: it
/// shifts both points, composes a matching translation into path, and shifts both corners of the
/// bounds.
/// </summary>
internal sealed class Segment
{
    private int            order;
    private Double2       origin = Double2.fbj();
    private Double2       target = Double2.fbj();
    private BoundingBox2   bounds = new BoundingBox2();
    private AffineMatrix   path = new AffineMatrix();

    public Segment()
    {
    }

    public Double2 GetOrigin()
    {
        return origin;
    }

    public void SetOrigin(Double2 value)
    {
        origin = value;
    }

    public Double2 GetTarget()
    {
        return target;
    }

    public void SetTarget(Double2 value)
    {
        target = value;
    }

    public BoundingBox2 GetBounds()
    {
        return bounds;
    }

    public void SetBounds(BoundingBox2 value)
    {
        bounds = value;
    }

    public AffineMatrix GetPath()
    {
        return path;
    }

    public void SetPath(AffineMatrix value)
    {
        path = value;
    }

    public int GetOrder()
    {
        return order;
    }

    public void SetOrder(int value)
    {
        order = value;
    }

    public void Translate(Double2 offset)
    {
        SetOrigin(GetOrigin() + offset);
        SetTarget(GetTarget() + offset);
        GetPath().Compose(AffineMatrix.CreateTranslation(offset.X, offset.Y));

        // SetBounds can store null, so the corners are shifted only when bounds exist.
        if (GetBounds() != null)
        {
            GetBounds().ggx += offset;
            GetBounds().ggy += offset;
        }
    }
}
