/*
 * Holds a room's name and unique ID as two strings, each behind a plain get/set property with no
 * checks; both start null, and ComVisible(false) hides the type from COM.
 */
using System.Runtime.InteropServices;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewRoom
    {
        private string name;

        private string uniqueId;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string UniqueID
        {
            get
            {
                return this.uniqueId;
            }
            set
            {
                this.uniqueId = value;
            }
        }
    }
}
