/*
 * Holds one key/value entry with an optional description and an optional extra-object ID, as plain
 * properties.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class EnumerationItem
    {
        /// <summary>
        /// Backs the ExtraObjectID property.
        /// </summary>
        private int? exoID;
        private string key;
        private string value;
        private string description;

        public int? ExtraObjectID { get { return exoID; } set { exoID = value; } }
        public string Key { get { return key; } set { key = value; } }
        /// <summary>
        /// Inside the setter, the implicit parameter hides the field named value, so this.value is
        /// needed to write the field.
        /// </summary>
        public string Value { get { return value; } set { this.value = value; } }
        public string Description { get { return description; } set { description = value; } }
    }
}
