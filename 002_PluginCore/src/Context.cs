/// <summary>
/// The axis order of a map projection's coordinates: MeasurementSet reads it as a number,
/// SnapshotContext carries it and MapProjection.SwapAxes puts a point's axes in the order it names
/// (northing first and Y first swap, easting first and X first keep).
/// </summary>
internal enum Context
{
    NorthingEasting,
    EastingNorthing,
    YX,
    XY
}
