/*
 * Maps one elevation value to an external identifier, as returned in a levels response.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// This is a double with no unit or range enforced here. An unset mapping reads 0.0.
        /// </summary>
        private double elevation;

        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        private string externalID;

        public string ExternalID
        {
            get { return externalID; }
            set { externalID = value; }
        }
    }
}
