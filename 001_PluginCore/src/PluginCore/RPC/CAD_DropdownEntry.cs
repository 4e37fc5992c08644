/*
 * Holds one dropdown choice: a nullable integer key, a display text, a details text and a string
 * id. The key and the id are separate fields, and nothing here relates one to the other.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_DropdownEntry
    {
        private int? _key;

        private string _displayValue;

        private string _details;

        private string _id;

        public int? Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string DisplayValue
        {
            get { return _displayValue; }
            set { _displayValue = value; }
        }

        public string Details
        {
            get { return _details; }
            set { _details = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
