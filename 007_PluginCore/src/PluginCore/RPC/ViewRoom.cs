/*
 * Holds two settable strings, a name and a unique ID, hidden from COM.
 */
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
