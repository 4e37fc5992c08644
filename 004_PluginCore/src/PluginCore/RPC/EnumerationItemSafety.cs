/*
 * Holds a key/value entry tagged with a SeverityEnum level and a parent ID as a plain RPC data
 * record, with no validation or logic in its properties.
 */
namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class EnumerationItemSafety
    {
        private string keyField;
        private string valueField;
        private SeverityEnum severityLevelField;
        /// <summary>
        /// ParentID is a non-nullable int, so an entry whose parent was never set reads 0.
        /// </summary>
        private int parentIDField;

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

        public SeverityEnum SeverityLevel
        {
            get { return this.severityLevelField; }
            set { this.severityLevelField = value; }
        }

        public int ParentID
        {
            get { return this.parentIDField; }
            set { this.parentIDField = value; }
        }
    }
}
