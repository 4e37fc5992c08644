/*
 * Pairs a numeric elevation with an external identifier string, with no validation.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ResponseLevelsElevationMapping
    {
        double _buildingHeight;
        string _extenalId;

        /// <summary>
        /// Elevation reads and writes the _buildingHeight field.
        /// </summary>
        public double Elevation { get { return _buildingHeight; } set { _buildingHeight = value; } }
        public string ExternalID { get { return _extenalId; } set { _extenalId = value; } }
    }
}
