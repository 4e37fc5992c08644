/*
 * An int key paired with a string value, both plain read-write properties with no checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class KeyValueIntString
    {
        private int key;
        private string value;

        public int Key { get => key; set => key = value; }
        public string Value { get => this.value; set => this.value = value; }
    }
}
