/*
 * Pairs a string key with a string value as a mutable record hidden from COM; either side may be
 * null.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class KeyValueShared
    {
        private string _key;
        private string _value;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
