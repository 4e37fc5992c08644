/*
 * Holds a plugin entry's name, description, entry list and category as plain mutable state.
 * Description is a property and the rest use get/set method pairs; none of them validate or copy
 * values.
 */
using System.Collections.Generic;
using PluginCore.Shared.Models;

public sealed class WebPluginData : PluginWeb_AbstractData
{
	private string name;
	private string description;
	private List<WebEntry> items;
	private string category;

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public List<WebEntry> GetItems()
	{
		return items;
	}

	public void SetItems(List<WebEntry> value)
	{
		items = value;
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		category = value;
	}
}
