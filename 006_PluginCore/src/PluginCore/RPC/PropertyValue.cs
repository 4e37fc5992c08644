/*
 * Holds one value in several parallel forms: a stored string, a display string, a SimpleDate, a
 * SimpleDateTime and a list of strings, plus MasterID, Name and InstanceID. Nothing ties these
 * forms together, so several or none can be set at once, and a reader must decide which one to
 * consult. The four members marked DataMember(IsRequired=false) stay null when not assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PropertyValue
    {
        /// <summary>
        /// This is a plain int, so an instance that was never set reads 0.
        /// </summary>
        private int masterID;

        private string name;

        /// <summary>
        /// Kept separate from DisplayValue, so setting one does not update the other.
        /// </summary>
        private string storedValue;

        private string displayValue;

        private SimpleDate dateValue;

        private SimpleDateTime dateTimeValue;

        /// <summary>
        /// The getter returns the stored list itself, so adding to it changes this object. Null
        /// here means no list was assigned, which is not the same as an empty list.
        /// </summary>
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

        [DataMember(IsRequired=false)]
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

        [DataMember(IsRequired=false)]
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

        [DataMember(IsRequired=false)]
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

        [DataMember(IsRequired=false)]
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
