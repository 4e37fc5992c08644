/*
 * Holds an axis-aligned bounding box as six doubles, a min and a max on each of X, Y and Z, behind
 * plain get and set properties. Setters do not check that a min stays at or below its max, and
 * every value starts at zero.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AppAABB
    {
        private double NXMin;
        private double NXMax;
        private double NYMin;
        private double NYMax;
        private double NZMin;
        private double NZMax;

        public double XMin { get => NXMin; set => NXMin = value; }
        public double XMax { get => NXMax; set => NXMax = value; }
        public double YMin { get => NYMin; set => NYMin = value; }
        public double YMax { get => NYMax; set => NYMax = value; }
        public double ZMin { get => NZMin; set => NZMin = value; }
        public double ZMax { get => NZMax; set => NZMax = value; }
    }
}
