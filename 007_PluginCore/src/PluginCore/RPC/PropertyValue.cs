/*
 * Holds one property value in several forms: a master ID, name, stored and display strings, and
 * optional date, date-time, list-selection and instance fields. Which form a consumer reads is not
 * decided here; every field is set and read independently, with no conversion between them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PropertyValue
    {
        //--> Request properties
        private int _masterId;
        private string _name;
        private string _storedValue;
        private string _displayValue;
        private SimpleDate _dateValue;
        private SimpleDateTime _dateTimeValue;
        /// <summary>
        /// This list is null until set, and the setter shares the caller's list rather than copying
        /// it.
        /// </summary>
        private List<string> _listSelectionValues;
        private string _instanceId;
        public int MasterID { get { return _masterId; } set { _masterId = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// StoredValue and DisplayValue are separate strings; setting one does not update the
        /// other.
        /// </summary>
        public string StoredValue { get { return _storedValue; } set { _storedValue = value; } }
        public string DisplayValue { get { return _displayValue; } set { _displayValue = value; } }
        /// <remarks> Not required</remarks>
        [DataMember(IsRequired = false)]
        public SimpleDate DateValue { get { return _dateValue; } set { _dateValue = value; } }
        /// <remarks> Not required</remarks>
        [DataMember(IsRequired = false)]
        public SimpleDateTime DateTimeValue { get { return _dateTimeValue; } set { _dateTimeValue = value; } }
        /// <remarks> Not required</remarks>
        [DataMember(IsRequired = false)]
        public List<string> ListSelectionValues { get { return _listSelectionValues; } set { _listSelectionValues = value; } }
        /// <remarks> Not required</remarks>
        [DataMember(IsRequired = false)]
        public string InstanceID { get { return _instanceId; } set { _instanceId = value; } }
        //<-- Request properties


    }
}
