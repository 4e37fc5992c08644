/*
 * Pairs an integer ID with a name as a plain read/write holder, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewCaptureGroup
    {
        private int id;
        private string name;

        public int ID { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
    }
}
