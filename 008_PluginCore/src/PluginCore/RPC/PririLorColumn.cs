using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Information about a column a Table based GUI
    /// </summary>
    [ComVisible(false)]
    public class PririLorColumn
    {
        /// <summary>
        /// Links the column to the property definition whose values it shows.
        /// </summary>
        public int PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// The name of the column
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The data type of the values
        /// </summary>
        public PropertyTypeEnum ValueType { get; set; }

        /// <summary>
        /// The suggested width (in number of characters) for the column
        /// </summary>
        public int ColumnWidth { get; set; }

        /// <summary>
        /// The types that this column applies to
        /// </summary>
        public List<AssetTypeEnum> Types { get; set; }
    }
}
