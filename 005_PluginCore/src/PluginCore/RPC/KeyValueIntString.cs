/*
 * Pairs an integer Key with a string Value, neither checked for null or duplicates.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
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
				// this.value names the field, since plain value is the setter's parameter.
				this.value = value;
			}
		}
	}
}
