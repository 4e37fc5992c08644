/*
 * String-to-string pair with the same shape as KeyValueShared, kept as a separate type; both
 * members start null.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueStringString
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
