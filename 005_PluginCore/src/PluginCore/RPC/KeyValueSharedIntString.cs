/*
 * Pairs an integer Key with a string Value; the key defaults to 0.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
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
				// this.value separates the field from the setter's value parameter.
				this.value = value;
			}
		}
	}
}
