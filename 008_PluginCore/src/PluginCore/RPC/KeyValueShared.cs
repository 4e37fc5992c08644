/*
 * Pairs a string key with a string value through plain get/set properties.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class KeyValueShared
{
	private string _Key;

	private string _Value;

	public string Key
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
