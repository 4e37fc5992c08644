namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Axis Aligned Bounding Box class used mainly for the WebView bounding box model.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class AppAABB
    {
        /// <summary>
        /// Gets or sets min x value.
        /// </summary>
        public double XMin { get; set; }

        /// <summary>
        /// Gets or sets max x value.
        /// </summary>
        public double XMax { get; set; }

        /// <summary>
        /// Gets or sets min y value.
        /// </summary>
        public double YMin { get; set; }

        /// <summary>
        /// Gets or sets max y value.
        /// </summary>
        public double YMax { get; set; }

        /// <summary>
        /// Gets or sets min z value.
        /// </summary>
        public double ZMin { get; set; }

        /// <summary>
        /// Gets or sets max z value.
        /// </summary>
        public double ZMax { get; set; }
    }
}
