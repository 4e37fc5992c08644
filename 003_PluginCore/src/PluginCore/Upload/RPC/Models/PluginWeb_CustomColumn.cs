/*
 * Describes one table column for the web layer, built from a BoxProperty by the static factory.
 * The factory copies the property's type, name, asset types, master id and sort priority, and
 * widens the column width to a floor. The plain properties wrap private fields with no checks.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using System.Linq;
using System;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// Lower bound on ColumnWidth applied by the factory. Columns built by hand through the
        /// setter are not clamped.
        /// </summary>
        private static readonly int s_MinimumColumnWidth = 20;

        private string _name;
        private string _matchName;
        /// <summary>
        /// Columns start visible unless the setter changes this.
        /// </summary>
        private bool _isVisible = true;
        private PropertyTypeEnum _valueType;
        private int _columnWidth;
        private List<AssetTypeEnum> _types;
        private int _propertyDefinitionMasterId;
        private int _sortingPriority;

        public string Name { get => _name; set => _name = value; }
        public string MatchName { get => _matchName; set => _matchName = value; }
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }
        public PropertyTypeEnum ValueType { get => _valueType; set => _valueType = value; }
        public int ColumnWidth { get => _columnWidth; set => _columnWidth = value; }
        public List<AssetTypeEnum> Types { get => _types; set => _types = value; }
        public int PropertyDefinitionMasterId { get => _propertyDefinitionMasterId; set => _propertyDefinitionMasterId = value; }
        public int SortPriority { get => _sortingPriority; set => _sortingPriority = value; }

        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxProperty property)
        {
            PluginWeb_CustomColumn pluginColumn = new PluginWeb_CustomColumn();
            // Math.Max enforces the minimum. A property width of 12 becomes 20, while 35 stays 35.
            pluginColumn.ColumnWidth = Math.Max(property.GetColumnWidth(), s_MinimumColumnWidth);
            pluginColumn.ValueType = property.GetPropertyType();
            pluginColumn.Name = property.GetMainName();
            // The property's search modes are converted into the list of asset types the column
            // applies to.
            pluginColumn.Types = AssetTypeConverter.GetSearchModeEnums(property.GetSearchModes());
            pluginColumn.PropertyDefinitionMasterId = property.GetPropertyMasterID();
            // MatchName starts equal to Name, both taken from the property's main name.
            pluginColumn.MatchName = property.GetMainName();
            pluginColumn.IsVisible = true;
            pluginColumn.SortPriority = property.GetSortPriority();
            return pluginColumn;
        }
    }
}
