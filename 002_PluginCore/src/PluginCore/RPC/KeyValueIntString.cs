/*
 * Pairs an integer key with a string value as a mutable record hidden from COM; neither member is
 * validated.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class KeyValueIntString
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
