/*
 * Holds one entry made of key, value and description strings plus a nullable extra object ID,
 * where null means no ID and stays distinct from 0.
 */
namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class EnumerationItem
	{
		private int? extraObjectId;

		private string key;

		private string value;

		private string description;

		public int? ExtraObjectID
		{
			get
			{
				return this.extraObjectId;
			}
			set
			{
				this.extraObjectId = value;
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
				return this.value;
			}
			set
			{
				// this. selects the field; the bare value is the setter's parameter, so dropping
				// this. would assign the parameter to itself.
				this.value = value;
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
