/*
 * Records every id given to Assign, whatever the mode. IsValidRole accepts an id only if it was
 * never assigned.
 */
using System.Collections.Generic;

internal sealed class StringCollector : IRoleAssigner
{
	private List<string> seenFamilyIds;
	public StringCollector()
	{
		seenFamilyIds = new List<string>();
	}

	public void Assign(OtpMode mode, string id)
	{
		// Duplicates are kept, and Contains scans the whole list.
		seenFamilyIds.Add(id);
	}

	public void Assign(OtpMode mode, IEnumerable<string> ids)
	{
		seenFamilyIds.AddRange(ids);
	}

	public bool IsValidRole(string id)
	{
		return !seenFamilyIds.Contains(id);
	}
}
