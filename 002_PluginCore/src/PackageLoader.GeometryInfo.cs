internal sealed partial class PackageLoader
{
    public sealed partial class DrawingMetadata
    {
        /// <summary>
        /// The entry of a package's "geometry" element: a geometry defined but not placed yet; it
        /// carries nothing and is replaced by a LayerInfo once a mesh geometry or an instance names it.
        /// </summary>
        public sealed class GeometryInfo
        {
        }
    }
}
