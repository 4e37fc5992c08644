/// <summary>
/// The missing half of the partial class: the kind of camera a placement builds, which
/// CreateBuilder names (002's LocationBase, its twin, calls it Descriptor).
/// </summary>
internal abstract partial class PlacementBase
{
    protected internal enum PlacementBuilder
    {
        Orthographic,
        Perspective
    }
}
