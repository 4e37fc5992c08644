/*
 * Pairs an integer ID with a name for a capture group, as a COM-hidden settable data object.
 */
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewCaptureGroup
    {
        public int ID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
}
