/*
 * Holds a string key and a string value with direct get and set access, both null until assigned.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class KeyValueStringString
    {
        private string _Key;
        private string _Value;
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }
}
