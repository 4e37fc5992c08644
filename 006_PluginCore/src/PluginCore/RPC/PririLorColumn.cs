/*
 * Carries the settings for one column: a property definition master id, a name, a value type, a
 * width and a list of asset types. Every property passes straight through to a private field with
 * no validation.
 */
namespace PluginCore.RPC
{
    using System.Collections.Generic;

    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorColumn
    {
        private int _propertyDefinitionMasterID;
        private string _name;
        private PropertyTypeEnum _valueType;
        private int _columnWidth;
        private List<AssetTypeEnum> _types;

        public int PropertyDefinitionMasterID { get => this._propertyDefinitionMasterID; set => this._propertyDefinitionMasterID = value; }
        public string Name { get => this._name; set => this._name = value; }
        public PropertyTypeEnum ValueType { get => this._valueType; set => this._valueType = value; }
        public int ColumnWidth { get => this._columnWidth; set => this._columnWidth = value; }
        /// <summary>
        /// Types starts null rather than empty, so a list must be assigned before items can be
        /// added through it.
        /// </summary>
        public List<AssetTypeEnum> Types { get => this._types; set => this._types = value; }
    }
}
