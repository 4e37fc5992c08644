/*
 * A plain data object for one building, holding location, estate, name and address strings, an
 * integer master ID and a base ID that may be null.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class FmBuildingInfo
    {
        public string Location { get; set; }
        public string Estate { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public int MasterId { get; set; }
        public int? BimBuildingBaseId { get; set; }
    }    
}
