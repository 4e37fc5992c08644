/*
 * Collects the strings passed to Attach or AttachAll in a list, keeping duplicates; IsRegistered
 * returns true only when a string has not been collected.
 */
using System.Collections.Generic;

internal sealed class ItemCollector : IAttachmentRegistry
{
	private List<string> _missing_property_names = new List<string>();

	public void Attach(SinkContext _property, string error_string)
	{
		this._missing_property_names.Add(error_string);
	}

	public void AttachAll(SinkContext _property, IEnumerable<string> error_string)
	{
		this._missing_property_names.AddRange(error_string);
	}

	public bool IsRegistered(string error_string)
	{
		return !this._missing_property_names.Contains(error_string);
	}
}
