/*
 * Holds one property value in several parallel forms: stored and display strings, a date, a
 * date-time and a list of selections. It also carries a master ID, a name and an instance ID.
 * Which forms are filled depends on the caller, since no member enforces consistency between them.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PropertyValue
    {
        /// <summary>
        /// This is a plain int, so an unset master ID reads as 0.
        /// </summary>
        private int masterID;

        public int MasterID
        {
            get { return masterID; }
            set { masterID = value; }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string storedValue;

        public string StoredValue
        {
            get { return storedValue; }
            set { storedValue = value; }
        }

        private string displayValue;

        public string DisplayValue
        {
            get { return displayValue; }
            set { displayValue = value; }
        }

        /// <summary>
        /// This is a reference to a SimpleDate object, so it is null when the value carries no
        /// date. It is marked optional for serialization.
        /// </summary>
        private SimpleDate dateValue;

        [DataMember(IsRequired = false)]
        public SimpleDate DateValue
        {
            get { return dateValue; }
            set { dateValue = value; }
        }

        /// <summary>
        /// This works like the date value, but it keeps hour and minute as well. Both can be set at
        /// once because nothing here clears one when the other is assigned.
        /// </summary>
        private SimpleDateTime dateTimeValue;

        [DataMember(IsRequired = false)]
        public SimpleDateTime DateTimeValue
        {
            get { return dateTimeValue; }
            set { dateTimeValue = value; }
        }

        /// <summary>
        /// This is null until assigned, which is different from an empty list with no selections.
        /// Callers that iterate it must check for null first.
        /// </summary>
        private List<string> listSelectionValues;

        [DataMember(IsRequired = false)]
        public List<string> ListSelectionValues
        {
            get { return listSelectionValues; }
            set { listSelectionValues = value; }
        }

        private string instanceID;

        [DataMember(IsRequired = false)]
        public string InstanceID
        {
            get { return instanceID; }
            set { instanceID = value; }
        }
    }
}
