/*
 * Holds the display settings of one column derived from a property definition, as plain get/set
 * properties over private fields. PluginColumnFromBoxProperty is the static factory that maps a
 * BoxProperty into a column. It converts the property's asset types to an enum list and raises
 * narrow widths to a minimum.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models;

internal class PluginWeb_CustomColumn
{
	/// <summary>
	/// This lower bound is applied only by PluginColumnFromBoxProperty; the ColumnWidth setter
	/// stores any value it is given.
	/// </summary>
	private static readonly int s_MinimumColumnWidth = 20;

	private string _name;

	private string _matchName;

	/// <summary>
	/// Columns start out visible unless IsVisible is later set to false.
	/// </summary>
	private bool _isVisible = true;

	private PropertyTypeEnum _valueType;

	private int _columnWidth;

	private List<AssetTypeEnum> _types;

	private int _propertyDefinitionMasterId;

	private int _sortPriority;

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}

	public string MatchName
	{
		get
		{
			return _matchName;
		}
		set
		{
			_matchName = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return _isVisible;
		}
		set
		{
			_isVisible = value;
		}
	}

	public PropertyTypeEnum ValueType
	{
		get
		{
			return _valueType;
		}
		set
		{
			_valueType = value;
		}
	}

	public int ColumnWidth
	{
		get
		{
			return _columnWidth;
		}
		set
		{
			_columnWidth = value;
		}
	}

	public List<AssetTypeEnum> Types
	{
		get
		{
			return _types;
		}
		set
		{
			_types = value;
		}
	}

	public int PropertyDefinitionMasterId
	{
		get
		{
			return _propertyDefinitionMasterId;
		}
		set
		{
			_propertyDefinitionMasterId = value;
		}
	}

	public int SortPriority
	{
		get
		{
			return _sortPriority;
		}
		set
		{
			_sortPriority = value;
		}
	}

	public static PluginWeb_CustomColumn PluginColumnFromBoxProperty(BoxProperty property)
	{
		PluginWeb_CustomColumn pluginWeb_CustomColumn = new PluginWeb_CustomColumn();
		// A property width of 5 becomes 20, while a width of 120 stays 120.
		pluginWeb_CustomColumn.ColumnWidth = Math.Max(property.width, s_MinimumColumnWidth);
		pluginWeb_CustomColumn.ValueType = property.pluginType;
		pluginWeb_CustomColumn.Name = property.name;
		pluginWeb_CustomColumn.Types = AssetTypeConverter.ConvertToListOfEnums(property.types);
		pluginWeb_CustomColumn.PropertyDefinitionMasterId = property.propertyDefinitionMasterId;
		// MatchName starts equal to Name, so the two differ only if one is changed afterwards.
		pluginWeb_CustomColumn.MatchName = property.name;
		pluginWeb_CustomColumn.IsVisible = true;
		pluginWeb_CustomColumn.SortPriority = property.sortPriority;
		return pluginWeb_CustomColumn;
	}
}
