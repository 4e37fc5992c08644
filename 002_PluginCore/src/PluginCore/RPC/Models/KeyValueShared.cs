/*
 * Holds one string key with its string value, as used for image metadata.
 */
namespace PluginCore.RPC.Models
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class KeyValueShared
	{
		public string Key;

		public string Value;
	}
}
