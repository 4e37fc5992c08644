/*
 * Describes one column that the web side shows for an uploadable property, holding plain get/set
 * properties over private fields. The static factory builds a column from a FileUploadPolicy. It
 * copies the display name into both Name and MatchName and converts the asset types. It also
 * derives the width and sort priority from the policy's file counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Models
{
    internal class PluginWeb_CustomColumn
    {
        private string name;
        private string matchName;
        /// <summary>
        /// Columns start visible unless a caller sets otherwise.
        /// </summary>
        private bool isVisible = true;
        private PluginCore.RPC.PropertyTypeEnum valueType;
        private int columnWidth;
        private List<PluginCore.RPC.AssetTypeEnum> types;
        private int propertyDefinitionMasterId;
        private int sortPriority;

        public string Name { get { return name; } set { name = value; } }
        public string MatchName { get { return matchName; } set { matchName = value; } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
        public PluginCore.RPC.PropertyTypeEnum ValueType { get { return valueType; } set { valueType = value; } }
        public int ColumnWidth { get { return columnWidth; } set { columnWidth = value; } }
        public List<PluginCore.RPC.AssetTypeEnum> Types { get { return types; } set { types = value; } }
        public int PropertyDefinitionMasterId { get { return propertyDefinitionMasterId; } set { propertyDefinitionMasterId = value; } }
        public int SortPriority { get { return sortPriority; } set { sortPriority = value; } }

        /// <summary>
        /// Floor for ColumnWidth, applied in the factory.
        /// </summary>
        static readonly int s_MinimumColumnWidth = 20;

        public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(FileUploadPolicy property)
        {
            PluginWeb_CustomColumn result = new PluginWeb_CustomColumn();

            // The width is the larger of the max file count and 20, so a max of 5 gives 20 while a
            // max of 35 gives 35.
            result.ColumnWidth = Math.Max(property.GetMaxFileCount(), s_MinimumColumnWidth);
            result.ValueType = property.GetPropertyType();
            result.Name = property.GetDisplayName();
            // The policy's asset types are converted into the RPC enum list.
            result.Types = AssetTypeConversions.ToAssetTypes(property.GetAssetTypes());
            result.PropertyDefinitionMasterId = property.GetPropertyDefinitionId();
            result.MatchName = property.GetDisplayName();
            result.IsVisible = true;
            // The sort priority reuses the policy's minimum file count.
            result.SortPriority = property.GetMinFileCount();

            return result;
        }
    }
}
