using System;
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
	/// <summary>
	/// Custom column model built from a box property.
	/// </summary>
	internal class PluginWeb_CustomColumn
	{
		private string _name;
		private string _matchName;
		private bool _visible = true;
		private PropertyTypeEnum _valueType;
		private int _width;
		private List<AssetTypeEnum> _types;
		private int _masterID;
		private int _sortPriority;
		[StaticField]
		private static readonly int s_MinimumColumnWidth = 20;

		/// <summary>
		/// Gets or sets the name of the column
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the full box name of the column
		/// </summary>
		public string MatchName
		{
			get { return _matchName; }
			set { _matchName = value; }
		}

		/// <summary>
		/// Gets or sets if the column is visible
		/// </summary>
		public bool IsVisible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Gets or sets the type of property this column represents
		/// </summary>
		public PropertyTypeEnum ValueType
		{
			get { return _valueType; }
			set { _valueType = value; }
		}

		/// <summary>
		/// Gets or sets the column width
		/// </summary>
		public int ColumnWidth
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets or sets the list of types that this column applies to
		/// </summary>
		public List<AssetTypeEnum> Types
		{
			get { return _types; }
			set { _types = value; }
		}

		/// <summary>
		/// Gets or sets the masterID for the column and property
		/// </summary>
		public int PropertyDefinitionMasterId
		{
			get { return _masterID; }
			set { _masterID = value; }
		}

		/// <summary>
		/// Gets or sets the sort priority of the column
		/// </summary>
		public int SortPriority
		{
			get { return _sortPriority; }
			set { _sortPriority = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PluginWeb_CustomColumn() { }


		/// <summary>
		/// Parses a Property into a Custom Column
		/// </summary>
		/// <param name="property">Property to parse from</param>
		/// <returns>Custom Column generated from property</returns>
		public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(FileUploadPolicy property)
		{
			PluginWeb_CustomColumn column = new PluginWeb_CustomColumn();
			// Clamps the width to at least 20, so a property width of 0 or 12 gives 20 while 150
			// stays 150.
			column.ColumnWidth = Math.Max(property.GetMaxFileCount(), s_MinimumColumnWidth);
			column.ValueType = property.GetPropertyType();
			column.Name = property.GetDisplayName();
			column.Types = AssetTypeConversions.ToAssetTypes(property.GetAssetTypes());
			column.PropertyDefinitionMasterId = property.GetPropertyDefinitionId();
			// MatchName is set to the display name, the same value as Name.
			column.MatchName = property.GetDisplayName();
			// Columns built from a property always start visible.
			column.IsVisible = true;
			column.SortPriority = property.GetMinFileCount();
			return column;
		}
	}
}
