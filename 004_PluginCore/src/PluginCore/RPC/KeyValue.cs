/*
 * Four small key/value pair classes with public get/set properties. KeyValueShared and
 * KeyValueStringString both pair a string key with a string value. KeyValueIntString and
 * KeyValueSharedIntString both pair an int key with a string value.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class KeyValueIntString
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }

    [ComVisible(false)]
    public class KeyValueShared
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    [ComVisible(false)]
    public class KeyValueStringString
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    [ComVisible(false)]
    public class KeyValueSharedIntString
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
}
