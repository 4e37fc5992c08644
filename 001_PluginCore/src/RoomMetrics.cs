internal sealed class RoomMetrics
{
    public string RoomNumber;
    public string RoomName;
    public double Area;
    public double Perimeter;
    public double Height;
    public double Volume;
    /// <summary>
    /// Nullable limits mean no constraint is set for that bound.
    /// </summary>
    public double? MinArea;
    public double? MaxArea;
    public double? MinHeight;
    public double? MaxHeight;
    public double? TargetArea;
}
