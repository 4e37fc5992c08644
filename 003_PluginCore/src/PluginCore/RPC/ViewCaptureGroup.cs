/*
 * Identifies a view capture group by integer ID and name, and is hidden from COM.
 */
using System;

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ViewCaptureGroup
    {
        public int ID { get; set; }

        public String Name { get; set; }
    }
}
