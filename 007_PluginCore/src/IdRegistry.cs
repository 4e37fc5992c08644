using System.Collections.Generic;
using System.Linq;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class IdRegistry
{
	private Dictionary<int, int> ids = new Dictionary<int, int>();

	private int nextId = 1;

	public int GetCount()
	{
		return ids.Count;
	}

	public int GetMaxId()
	{
		// Max throws on an empty registry.
		return ids.Values.Max((int i) => i & 0xFFFFFF);
	}

	public bool TryGetId(int id, out int count, bool includeRefCount)
	{
		if (!ids.TryGetValue(id, out count))
		{
			return false;
		}
		if (!includeRefCount)
		{
			// Strips the high byte so only the 24-bit id is returned.
			count &= 0xFFFFFF;
		}
		return true;
	}

	public int GetOrAddId(int id, bool includeRefCount)
	{
		if (!ids.ContainsKey(id))
		{
			int count = 0;
			// Low 24 bits hold the assigned id and the high 8 bits a count, which starts at zero;
			// e.g. the third new key stores 3.
			ids[id] = (nextId & 0xFFFFFF) | (count << 24);
			nextId++;
		}
		if (!includeRefCount)
		{
			return ids[id] & 0xFFFFFF;
		}
		return ids[id];
	}
}
