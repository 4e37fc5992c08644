using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

public struct StringPair
{
	public string First;

	public string Second;

	public StringPair(string first, string second)
	{
		this.First = first;
		this.Second = second;
	}
}
