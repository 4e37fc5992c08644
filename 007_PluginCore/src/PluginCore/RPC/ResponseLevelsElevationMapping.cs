/*
 * Pairs one elevation value with an external ID string; neither is checked, so the double may hold
 * any value, including NaN.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseLevelsElevationMapping
    {
        private double _elevation;
        public double Elevation { get { return _elevation; } set { _elevation = value; } }

        private string _externalId;
        public string ExternalID { get { return _externalId; } set { _externalId = value; } }
    }
}
