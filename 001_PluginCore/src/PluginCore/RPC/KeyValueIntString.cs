/*
 * Pairs an int key with a string value in a mutable holder; the key defaults to 0 and the value to
 * null.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueIntString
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
			// The field needs the this qualifier because the setter's implicit parameter is also
			// named value.
			this.value = value;
		}
	}
}
