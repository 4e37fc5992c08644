/*
 * Holds a string external identifier and an integer ID as plain read/write properties, hidden from
 * COM.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class UploadResultDrawingInfo
    {
        private string externalId;
        private int id;

        public string ExternalID { get => externalId; set => externalId = value; }
        public int ID { get => id; set => id = value; }
    }
}
