/*
 * Holds one key/value entry with a description and an optional extra object ID as a plain RPC data
 * record. Each property just reads or writes its field, and a new item has all members null.
 */
namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class EnumerationItem
    {
        /// <summary>
        /// Nullable, so an item with no extra object holds null here rather than 0.
        /// </summary>
        private int? extraObjectIDField;
        private string keyField;
        private string valueField;
        private string descriptionField;

        public int? ExtraObjectID
        {
            get { return this.extraObjectIDField; }
            set { this.extraObjectIDField = value; }
        }

        public string Key
        {
            get { return this.keyField; }
            set { this.keyField = value; }
        }

        public string Value
        {
            get { return this.valueField; }
            set { this.valueField = value; }
        }

        public string Description
        {
            get { return this.descriptionField; }
            set { this.descriptionField = value; }
        }
    }
}
