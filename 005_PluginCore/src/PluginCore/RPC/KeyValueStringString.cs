/*
 * Pairs two strings as Key and Value, with no null or duplicate checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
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
				// this.value is needed because value alone means the setter argument.
				this.value = value;
			}
		}
	}
}
