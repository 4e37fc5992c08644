/*
 * Pairs an elevation, a double starting at 0.0, with an external ID string starting null. No unit
 * or range is enforced on the elevation, and either value can be set alone.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class ResponseLevelsElevationMapping
        {
            private double elevation = 0.0;

            public double Elevation
            {
                get { return elevation; }
                set { elevation = value; }
            }

            private string externalID = null;

            public string ExternalID
            {
                get { return externalID; }
                set { externalID = value; }
            }
        }
    }
}
