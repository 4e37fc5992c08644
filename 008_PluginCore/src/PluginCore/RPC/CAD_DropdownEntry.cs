/*
 * Defines one dropdown choice as plain stored fields: a nullable key, display text, details and a
 * string Id.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_DropdownEntry
    {
        /// <summary>
        /// Key is nullable, so an entry can exist without a numeric key, separately from its string
        /// Id.
        /// </summary>
        private int? _Key;
        public int? Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        private string _DisplayValue;
        public string DisplayValue
        {
            get { return _DisplayValue; }
            set { _DisplayValue = value; }
        }

        private string _Details;
        public string Details
        {
            get { return _Details; }
            set { _Details = value; }
        }

        private string _Id;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
    }
}
