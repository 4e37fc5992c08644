/*
 * Describes one grid column for the web view: its label, match name, visibility, value type,
 * width, asset types, property definition id and sort priority. The properties are plain wrappers
 * over backing fields. PluginColumnFromBoxProperty builds a column from an AssetUploadProcessor
 * and enforces a minimum width while doing so.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        /// <summary>
        /// A static minimum width, marked with JsonScriptIgnore so it is not part of the
        /// script-facing data.
        /// </summary>
        [JsonScriptIgnore]
        private static readonly int s_MinimumColumnWidth = 20;

        private string _name;
        private string _matchName;
        /// <summary>
        /// A new column starts out visible unless a caller hides it.
        /// </summary>
        private bool _isVisible = true;
        private PropertyTypeEnum _valueType;
        private int _columnWidth;
        private List<AssetTypeEnum> _types;
        private int _propertyDefinitionMasterId;
        private int _sortPriority;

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
            get => _isVisible;
            set => _isVisible = value;
        }

        public PropertyTypeEnum ValueType
        {
            get => _valueType;
            set => _valueType = value;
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

        /// <summary>
        /// Width is the larger of GetSortOrder() and 20: for example 12 becomes 20, while 150 stays
        /// 150. Name and MatchName both take the asset label. The asset type flag is expanded into
        /// a list, and SortPriority is taken from GetPageSize().
        /// </summary>
        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(AssetUploadProcessor property)
        {
            return new PluginWeb_CustomColumn
            {
                ColumnWidth = Math.Max(
                    property.GetSortOrder(),
                    s_MinimumColumnWidth
                ),
                ValueType = property.GetPropertyValueType(),
                Name = property.GetAssetLabel(),
                Types = AssetTypeConverter.AssetTypesEnumFromFlag(property.GetAssetTypes()),
                PropertyDefinitionMasterId = property.GetPropertyDefinitionId(),
                MatchName = property.GetAssetLabel(),
                IsVisible = true, // Default to visible
                SortPriority = property.GetPageSize()
            };
        }
    }
}
