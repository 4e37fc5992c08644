/*
 * One dropdown entry: a nullable int Key, a string Id, text to show and extra details.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Represents the entry of the dropdown control.
    /// </summary>
    [ComVisible(false)]
    public class CAD_DropdownEntry
    {
        /// <summary>
        /// Key is nullable, so an entry can have no key.
        /// </summary>
        int? _Key;
        string _DisplayValue;
        string _Details;
        string _Id;

        public int? Key { get { return _Key; } set { _Key = value; } }

        public string DisplayValue { get { return _DisplayValue; } set { _DisplayValue = value; } }

        public string Details { get { return _Details; } set { _Details = value; } }

        public string Id { get { return _Id; } set { _Id = value; } }
    }
}
