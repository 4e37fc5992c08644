/// <summary>
/// What an outline point of a glyph is: a point on the curve, or the control point of a quadratic
/// (Bezier2) or cubic (Bezier3) curve segment.
/// </summary>
internal enum PointTag
{
    OnCurve,
    Bezier2,
    Bezier3
}
