using System.Collections.Generic;

namespace PluginCore.RPC
{
	/// <summary>
	/// Utility class for version parsing. Helps implement functionality based on versions.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class VersionParser
	{
		/// <summary>
		/// List of integers in this way: 1.2.346 => [1, 2, 3, 4, 6]
		/// </summary>
		public List<int> ClientVersionNumbers;
	}
}
