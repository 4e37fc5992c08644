/*
 * Holds one entry of key and value strings with a SeverityEnum level and a parent ID. Unlike
 * EnumerationItem it has no description, and its parent ID is a plain int that reads 0 when unset.
 */
namespace PluginCore.RPC
{
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class EnumerationItemSafety
	{
		private string key;

		private string value;

		private SeverityEnum severityLevel;

		private int parentId;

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
				// As in EnumerationItem, this. is what makes the field, rather than the parameter,
				// receive the value.
				this.value = value;
			}
		}

		public SeverityEnum SeverityLevel
		{
			get
			{
				return this.severityLevel;
			}
			set
			{
				this.severityLevel = value;
			}
		}

		public int ParentID
		{
			get
			{
				return this.parentId;
			}
			set
			{
				this.parentId = value;
			}
		}
	}
}
