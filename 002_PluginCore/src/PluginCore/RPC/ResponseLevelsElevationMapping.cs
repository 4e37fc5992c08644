using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that records the elevation and external ID 
    /// </summary>
    [ComVisible(false)]
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// Elevation
        /// </summary>
        public Double Elevation
        {
            // A double, so comparisons between elevations are subject to floating-point rounding.
            get;
            set;
        }

        /// <summary>
        /// ExternalID
        /// </summary>
        public String ExternalID
        {
            // Pairs this elevation with an element by id; null unless assigned.
            get;
            set;
        }
    }
}
