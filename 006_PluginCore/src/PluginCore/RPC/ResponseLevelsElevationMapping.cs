/*
 * Pairs a double elevation with an ExternalID string. Both are plain read-write fields, and an
 * unset instance reads 0.0 and null.
 */
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// Any double is accepted, including negative values, NaN and infinity.
        /// </summary>
        private double elevation;

        private string externalID;

        public double Elevation
        {
            get
            {
                return elevation;
            }
            set
            {
                elevation = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return externalID;
            }
            set
            {
                externalID = value;
            }
        }
    }
}
