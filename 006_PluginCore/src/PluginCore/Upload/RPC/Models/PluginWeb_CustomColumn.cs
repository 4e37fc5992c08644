using System;
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.UploadComponent.Data.Properties;

namespace PluginCore.Upload.RPC.Models
{
	/// <summary>
	/// Describes a custom data column of the web table.
	/// </summary>
	class PluginWeb_CustomColumn
	{
		/// <summary>
		/// Gets or sets the display name of the column.
		/// </summary>
		public string? Name { get; set; }

		/// <summary>
		/// Gets or sets the name of the property in the web app's master data list which must be exactly matched.
		/// </summary>
		public string? MatchName { get; set; }

		/// <summary>
		/// Gets or sets if this column should be visible.
		/// </summary>
		public bool IsVisible { get; set; } = true;

		/// <summary>
		/// Gets or sets the value type of the underlying data.
		/// </summary>
		public PropertyTypeEnum ValueType { get; set; }

		/// <summary>
		/// Gets or sets the width of the table column.
		/// </summary>
		public int ColumnWidth { get; set; }

		/// <summary>
		/// Gets or sets the types this column can be configured for.
		/// </summary>
		public List<AssetTypeEnum> Types { get; set; }

		/// <summary>
		/// This property saves the PropertyDefinitionMasterID to set
		/// the property again in the model.
		/// </summary>
		public int PropertyDefinitionMasterId { get; set; }

		/// <summary>
		/// Gets or sets the sort priority. The higher the number in comparison to other columns the higher the
		/// piority of this column to be sorted.
		/// </summary>
		public int SortPriority { get; set; }
		
		/// <summary>
		/// the minimum width a column should have
		/// </summary>
		static readonly int s_MinimumColumnWidth = 20;

		/// <summary>
		/// Generates PLugin Column from a Box Property
		/// </summary>
		/// <param name="property">BoxProperty</param>
		/// <returns>PluginWeb_CustomColumn</returns>
		public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(IProperty property)
		{
			// The width is at least s_MinimumColumnWidth, e.g. a suggested 12 becomes 20 while 150
			// stays 150.
			return new PluginWeb_CustomColumn
			{
				ColumnWidth = Math.Max(property.SuggestedWidth, s_MinimumColumnWidth),
				ValueType = property.PropertyType,
				Name = property.DisplayName,
				Types = AssetTypeHelper.TransformFlagsToList(property.SuggestedTypes),
				PropertyDefinitionMasterId = property.PropertyDefinitionMasterId,
				MatchName = property.DisplayName,
				IsVisible = true,
				SortPriority = property.SortPriority
			};
		}
	}
}
