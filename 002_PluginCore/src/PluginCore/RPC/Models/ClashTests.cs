/*
 * Pairs a clash test's name with its GUID.
 */
using System;

namespace PluginCore.RPC.Models
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ClashTests
	{
		public String name;
		public Guid GUID;
	}
}
