/*
 * A 2D markup point stored as single-precision floats; both coordinates default to 0.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class MarkupCoordinate
    {
        private float x;
        private float y;

        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
    }
}
