/*
 * Pairs a string key with a string value; both start null, and nothing checks for empty or
 * repeated keys.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueShared
{
	private string key;

	private string value;

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}

	public string Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}
}
