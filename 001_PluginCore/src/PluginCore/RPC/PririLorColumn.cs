/*
 * Describes one column by master property definition ID, name, value type, width in units the code
 * does not fix, and the asset types it covers.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorColumn
    {
        public int PropertyDefinitionMasterID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public PropertyTypeEnum ValueType
        {
            get;
            set;
        }

        public int ColumnWidth
        {
            get;
            set;
        }

        /// <summary>
        /// No initializer, so this stays null until a caller assigns a list.
        /// </summary>
        public List<AssetTypeEnum> Types
        {
            get;
            set;
        }
    }
}
