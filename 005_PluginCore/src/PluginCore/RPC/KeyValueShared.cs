/*
 * Pairs a string Key with a string Value, both freely settable and unchecked.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class KeyValueShared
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
				// this.value targets the field, not the setter's implicit parameter.
				this.value = value;
			}
		}
	}
}
