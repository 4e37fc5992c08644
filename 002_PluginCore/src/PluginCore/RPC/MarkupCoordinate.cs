/*
 * Holds a two-dimensional point as single-precision X and Y values, both starting at 0.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MarkupCoordinate
    {
        private float _x;
        private float _y;
        public float X
        {
            get { return _x; }
            set { _x = value; }
        }
        public float Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }
}
