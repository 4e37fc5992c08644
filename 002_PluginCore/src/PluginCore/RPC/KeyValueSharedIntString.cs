/*
 * Same shape as KeyValueIntString: an integer key, defaulting to 0, paired with a string value
 * that starts null.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class KeyValueSharedIntString
    {
        private int _key;
        private string _value;
        public int Key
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
