/*
 * Describes one column for the web upload view as plain get/set properties, and builds one from a
 * property definition through PluginColumnFromBoxProperty. Columns start visible by default, and
 * the factory copies the definition's name into both Name and MatchName.
 */
using System.Collections.Generic;
using System;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        private string _name;
        private string _matchName;
        private bool _visible = true;
        private PropertyTypeEnum _type;
        private int _columnWidth;
        private List<AssetTypeEnum> _types;
        private int _propertyDefinitionMasterId;
        private int _sortPriority;

        /// <summary>
        /// Lower bound applied to widths taken from a property definition; widths set directly
        /// through ColumnWidth are not clamped.
        /// </summary>
        [Ignore]
        private static readonly int s_MinimumColumnWidth = 20;

        public PluginWeb_CustomColumn() { }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string MatchName
        {
            get => _matchName;
            set => _matchName = value;
        }

        public bool IsVisible
        {
            get => _visible;
            set => _visible = value;
        }

        public PropertyTypeEnum ValueType
        {
            get => _type;
            set => _type = value;
        }

        public int ColumnWidth
        {
            get => _columnWidth;
            set => _columnWidth = value;
        }

        public List<AssetTypeEnum> Types
        {
            get => _types;
            set => _types = value;
        }

        public int PropertyDefinitionMasterId
        {
            get => _propertyDefinitionMasterId;
            set => _propertyDefinitionMasterId = value;
        }

        public int SortPriority
        {
            get => _sortPriority;
            set => _sortPriority = value;
        }

        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BasePropertyDefinition property)
        {
            var column = new PluginWeb_CustomColumn();
            // Clamps to at least the minimum: a definition width of 12 gives 20, while 150 stays
            // 150.
            column.ColumnWidth = Math.Max(property.GetColumnWidth(), s_MinimumColumnWidth);
            column.ValueType = property.GetPropertyType();
            column.Name = property.GetName();
            // Converts the definition's asset type flags into a list through AssetTypeExtensions.
            column.Types = AssetTypeExtensions.ToAssetTypes(property.GetAssetTypeFlags());
            column.PropertyDefinitionMasterId = property.GetMasterId();
            // Set from the same name as Name, so the two differ only if one is changed later
            // through its setter.
            column.MatchName = property.GetName();
            column.IsVisible = true;
            column.SortPriority = property.GetSortPriority();
            
            return column;
        }
    }
}
