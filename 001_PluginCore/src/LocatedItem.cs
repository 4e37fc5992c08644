internal abstract partial class LocatedItem
{
    /// <summary>
    /// Set once by a constructor and readonly afterwards; the three Get methods below all read it.
    /// </summary>
    private readonly BoundingBox2 bounds;
    public double? Height;

    protected abstract LocatedBuilder CreateBuilder();

    protected abstract string GetName();

    /// <summary>
    /// The order differs from BoundingBox2's: center comes first here, but is passed last to
    /// BoundingBox2.
    /// </summary>
    protected LocatedItem(Vector3 center, Vector3 minimum, Vector3 maximum, double? height)
    {
        bounds = new BoundingBox2(minimum, maximum, center);
        Height = height;
    }

    protected LocatedItem(BoundingBox2 bounds, double? height)
    {
        this.bounds = bounds;
        Height = height;
    }

    public BoundingBox2 GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Each of these accessors goes through GetBounds, so all three report the box given at
    /// construction.
    /// </summary>
    public Vector3 GetMinimum()
    {
        return GetBounds().GetMin();
    }

    public Vector3 GetMaximum()
    {
        return GetBounds().GetMax();
    }

    public Vector3 GetCenter()
    {
        return GetBounds().GetCenter();
    }
}
