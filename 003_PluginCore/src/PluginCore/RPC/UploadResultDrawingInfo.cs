/*
 * Pairs a drawing's external identifier with its integer ID, and is hidden from COM.
 */
namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class UploadResultDrawingInfo
    {
        public string ExternalID { get; set; }

        public int ID { get; set; }

    }
}
