/*
 * Holds a room's name and unique identifier as two mutable strings, both starting as null, with no
 * validation or other logic.
 */
#region Namespaces
using SPFCore;
using System.Runtime.InteropServices;
#endregion

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewRoom
    {
        string name = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        string uniqueID = null;
        public string UniqueID
        {
            get { return uniqueID; }
            set { uniqueID = value; }
        }
    }
}
