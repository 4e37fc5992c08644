using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    ///     Axis-aligned bounding box.
    /// </summary>
    [ComVisible(false)]
    public class AppAABB
    {
        /// <summary>
        /// The class does not check that each minimum stays at or below its maximum; callers must
        /// supply ordered bounds.
        /// </summary>
        private double _xMin;
        private double _xMax;
        private double _yMin;
        private double _yMax;
        private double _zMin;
        private double _zMax;

        /// <summary>
        ///    X Minimum value.
        /// </summary>
        public double XMin
        {
            get { return _xMin; }
            set { _xMin = value; }
        }

        /// <summary>
        ///    X Maximum value.
        /// </summary>
        public double XMax
        {
            get { return _xMax; }
            set { _xMax = value; }
        }

        /// <summary>
        ///    Y Minimum value.
        /// </summary>
        public double YMin
        {
            get { return _yMin; }
            set { _yMin = value; }
        }

        /// <summary>
        ///    Y Maximum value.
        /// </summary>
        public double YMax
        {
            get { return _yMax; }
            set { _yMax = value; }
        }

        /// <summary>
        ///    Z Minimum value.
        /// </summary>
        public double ZMin
        {
            get { return _zMin; }
            set { _zMin = value; }
        }

        /// <summary>
        ///    Z Maximum value.
        /// </summary>
        public double ZMax
        {
            get { return _zMax; }
            set { _zMax = value; }
        }
    }
}
