/*
 * A key and value pair tagged with a severity level and a parent ID, for RPC. SeverityLevel
 * defaults to the enum's zero value and ParentID to 0 when not set, and neither is range-checked.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class EnumerationItemSafety
	{
		private string key;

		private string itemValue;

		private SeverityEnum severityLevel;

		/// <summary>
		/// Not nullable, so an item with no parent set can't be told apart from one whose parent ID
		/// is 0.
		/// </summary>
		private int parentID;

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
				return this.parentID;
			}
			set
			{
				this.parentID = value;
			}
		}
	}
}
