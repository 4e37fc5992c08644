/// <summary>
/// Where a point lies against a closed outline.
/// </summary>
internal enum PointLocation
{
    Inside,
    Outside,
    OnBoundary
}
