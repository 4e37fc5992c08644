internal sealed partial class PackageLoader
{
    /// <summary>
    /// What a part of a drawing package holds, told by its profile (GetResourceKind).
    /// </summary>
    private enum ResourceKind
    {
        Unknown,
        Catalog,
        Metadata,
        Geometry,
        Settings,
        Images,
        Sections,
        Links,
        Layers,
        Views,
        Thumbnails,
        Styles
    }
}
