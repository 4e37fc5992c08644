internal abstract partial class ShapeBase
{
    /// <summary>
    /// Rows X, Y and Z hold the start, end and mid points. The field is readonly, while Tolerance
    /// stays publicly writable.
    /// </summary>
    private readonly Matrix3 state;
    public double? Tolerance;

    protected abstract atb CreateStyle();

    protected abstract string GetLabel();

    /// <summary>
    /// Parameters arrive as mid, start, end but are stored as start, end, mid, so startPoint
    /// (1,0,0) comes back from GetRowX through GetStartPoint.
    /// </summary>
    protected ShapeBase(Point3D midPoint, Point3D startPoint, Point3D endPoint, double? tolerance)
    {
        state = new Matrix3(startPoint, endPoint, midPoint);
        Tolerance = tolerance;
    }

    protected ShapeBase(Matrix3 state, double? tolerance)
    {
        this.state = state;
        Tolerance = tolerance;
    }

    public Matrix3 GetState()
    {
        return state;
    }

    public Point3D GetStartPoint()
    {
        return GetState().GetRowX();
    }

    public Point3D GetEndPoint()
    {
        return GetState().GetRowY();
    }

    public Point3D GetMidPoint()
    {
        return GetState().GetRowZ();
    }
}
