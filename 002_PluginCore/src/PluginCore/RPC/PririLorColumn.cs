namespace PluginCore.RPC
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a column in a PririLor upload. This defines what properties (defined by id)
    /// of what type this column needs to fill for a correct upload.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PririLorColumn
    {
        /// <summary>
        /// Gets or sets PropertyDefinitionMasterID ID.
        /// </summary>
        public int PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// Gets or sets Column name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Column value type.
        /// </summary>
        public PropertyTypeEnum ValueType { get; set; }

        /// <summary>
        /// Gets or sets Column width.
        /// </summary>
        public int ColumnWidth { get; set; }

        /// <summary>
        /// Gets or sets Supported core types.
        /// </summary>
        public List<AssetTypeEnum> Types { get; set; }
    }
}
