/*
 * Holds a string-keyed PathBuilder dictionary and a pending RotatedPoint list, stored as given.
 */
using System.Collections.Generic;

internal sealed class LookupTable
	{
		public Dictionary<string, PathBuilder> Lookup;

		public List<RotatedPoint> Pending;

		public LookupTable(Dictionary<string, PathBuilder> lookup, List<RotatedPoint> pending)
		{
			Lookup = lookup;
			Pending = pending;
		}
	}
