/*
 * Holds an external string identifier alongside an integer ID, as a settable data object hidden
 * from COM.
 */
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class UploadResultDrawingInfo
    {
        public string ExternalID
        {
            get;
            set;
        }

        public int ID
        {
            get;
            set;
        }
    }
}
