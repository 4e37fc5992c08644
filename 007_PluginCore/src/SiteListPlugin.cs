using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

internal sealed class LabelHolder : IAuthTokenStore
{
	private string token;

	[System.Runtime.CompilerServices.SpecialName]
	public string GetToken()
	{
		return token;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetToken(string a)
	{
		token = a;
	}
}
internal sealed class NameFormatter
{
	public string FormatForDisplay(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForUrl(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForStorage(string a)
	{
		return LowerFirstLetter(a);
	}

	public string FormatForExport(string a)
	{
		return LowerFirstLetter(a);
	}

	public static string LowerFirstLetter(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}
		// Leaves acronym-style text alone: "URLPath" stays as is, while "Name" becomes "name". A
		// single character is returned unchanged.
		if (s.Length > 1 && !char.IsUpper(s, 1))
		{
			return s.Substring(0, 1).ToLower() + s.Substring(1);
		}
		return s;
	}
}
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
			int num = 0;
			// Low 24 bits hold the assigned id and the high 8 bits a count, which starts at zero;
			// e.g. the third new key stores 3.
			ids[id] = (nextId & 0xFFFFFF) | (num << 24);
			nextId++;
		}
		if (!includeRefCount)
		{
			return ids[id] & 0xFFFFFF;
		}
		return ids[id];
	}
}
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterNameAttribute : System.Attribute
{
	private readonly string name;

	[ReadOnlyMetadata]
	public string ParameterName => name;

	public ParameterNameAttribute([ParameterSource] string name)
	{
		this.name = name;
	}
}
