/*
 * Has the same int-to-string pair shape as KeyValueIntString but is its own type; Key defaults to
 * 0 and Value to null.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueSharedIntString
{
	private int key;

	private string value;

	public int Key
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
