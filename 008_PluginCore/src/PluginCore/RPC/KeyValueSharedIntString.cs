/*
 * Pairs an integer key with a string value through plain get/set properties.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueSharedIntString
{
	private int _Key;

	private string _Value;

	public int Key
	{
		get
		{
			return _Key;
		}
		set
		{
			_Key = value;
		}
	}

	public string Value
	{
		get
		{
			return _Value;
		}
		set
		{
			_Value = value;
		}
	}
}
