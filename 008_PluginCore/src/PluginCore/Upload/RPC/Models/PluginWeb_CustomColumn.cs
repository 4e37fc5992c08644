/*
 * Describes one grid column for the web UI. The static factory builds it from an IBoxProperty: the
 * property's grid caption fills both Name and MatchName, the pixel width is raised to a floor, and
 * the property's JSON asset-type array becomes a list of AssetTypeEnum values.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
	class PluginWeb_CustomColumn
	{
		public string Name { get; set; }
		public string MatchName { get; set; }
		/// <summary>
		/// Columns are visible by default, including those made through the object initializer
		/// rather than the factory.
		/// </summary>
		public bool IsVisible { get; set; } = true;
		public PropertyTypeEnum ValueType { get; set; }
		public int ColumnWidth { get; set; }
		public List<AssetTypeEnum> Types { get; set; }
		public int PropertyDefinitionMasterId { get; set; }
		public int SortPriority { get; set; }
		/// <summary>
		/// Lower bound in pixels applied to every column width the factory produces.
		/// </summary>
		private static readonly int s_MinimumColumnWidth = 20;


		public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(IBoxProperty property)
		{
			var pluginWebCustomColumn = new PluginWeb_CustomColumn();

			// Math.Max keeps the larger value, so a reported width of 12 becomes 20 while 35 stays
			// 35.
			pluginWebCustomColumn.ColumnWidth = Math.Max(property.GetGridWidthInPixels(), s_MinimumColumnWidth);
			pluginWebCustomColumn.ValueType = property.GetValueType();
			pluginWebCustomColumn.Name = property.GetGridCaption();
			pluginWebCustomColumn.Types = AssetTypeConverter.AssetFlagsFromJsonArray(property.GetAssetTypesJArray());
			pluginWebCustomColumn.PropertyDefinitionMasterId = property.GetPropertyDefinitionMasterId();
			pluginWebCustomColumn.MatchName = property.GetGridCaption();
			pluginWebCustomColumn.IsVisible = true;
			pluginWebCustomColumn.SortPriority = property.GetSortPriority();

			return pluginWebCustomColumn;
		}
	}
}
