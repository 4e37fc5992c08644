/*
 * Plain data object carrying a room's name and unique identifier.
 */
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewRoom
    {
        public string Name { get; set; }
        public string UniqueID { get; set; }
    }

}
