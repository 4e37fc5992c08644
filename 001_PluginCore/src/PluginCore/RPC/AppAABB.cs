/*
 * Holds an axis-aligned bounding box as a minimum and a maximum double on each of three axes.
 * Nothing here checks that a minimum does not exceed its maximum.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class AppAABB
    {
        public double XMin
        {
            get;
            set;
        }

        public double XMax
        {
            get;
            set;
        }

        public double YMin
        {
            get;
            set;
        }

        public double YMax
        {
            get;
            set;
        }

        public double ZMin
        {
            get; 
            set;
        }

        public double ZMax
        {
            get;
            set;
        }

    }
}
