/*
 * An int key and string value pair with the same shape as KeyValueIntString; nothing links the two
 * types.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class KeyValueSharedIntString
    {
        private int key;
        private string value;

        public int Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }
}
