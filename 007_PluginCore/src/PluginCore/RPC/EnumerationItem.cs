/*
 * A key and value pair with a description and an optional extra object ID, passed over RPC as
 * plain fields with no validation.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class EnumerationItem
	{
		/// <summary>
		/// Nullable, so an item may carry no extra object; Key, Value and Description are also null
		/// until set.
		/// </summary>
		private int? extraObjectID;

		private string key;

		private string itemValue;

		private string description;

		public int? ExtraObjectID
		{
			get
			{
				return this.extraObjectID;
			}
			set
			{
				this.extraObjectID = value;
			}
		}

		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public string Value
		{
			get
			{
				return this.itemValue;
			}
			set
			{
				this.itemValue = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}
	}
}
