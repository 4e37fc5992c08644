/*
 * Holds one property value in several forms: a stored string, a display string, optional date and
 * date-time parts, and a list of selections, keyed by an integer ID and a name. The forms are
 * separate fields with no conversion between them, so setting one leaves the others as they were.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PropertyValue
	{
		private int masterID;

		private string name;

		private string storedValue;

		private string displayValue;

		private SimpleDate dateValue;

		private SimpleDateTime dateTimeValue;

		private List<string> listSelectionValues;

		private string instanceID;

		public int MasterID
		{
			get
			{
				return masterID;
			}
			set
			{
				masterID = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string StoredValue
		{
			get
			{
				return storedValue;
			}
			set
			{
				storedValue = value;
			}
		}

		public string DisplayValue
		{
			get
			{
				return displayValue;
			}
			set
			{
				displayValue = value;
			}
		}

		/// <summary>
		/// Optional for data-contract serializers; when unset it stays null and is not derived from
		/// StoredValue.
		/// </summary>
		[DataMember(IsRequired = false)]
		public SimpleDate DateValue
		{
			get
			{
				return dateValue;
			}
			set
			{
				dateValue = value;
			}
		}

		[DataMember(IsRequired = false)]
		public SimpleDateTime DateTimeValue
		{
			get
			{
				return dateTimeValue;
			}
			set
			{
				dateTimeValue = value;
			}
		}

		/// <summary>
		/// The list reference is stored as given, so later changes to the caller's list also show
		/// through this property.
		/// </summary>
		[DataMember(IsRequired = false)]
		public List<string> ListSelectionValues
		{
			get
			{
				return listSelectionValues;
			}
			set
			{
				listSelectionValues = value;
			}
		}

		[DataMember(IsRequired = false)]
		public string InstanceID
		{
			get
			{
				return instanceID;
			}
			set
			{
				instanceID = value;
			}
		}
	}
}
