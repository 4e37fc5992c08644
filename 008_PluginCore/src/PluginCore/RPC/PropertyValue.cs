using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is used to represent a property value 
    /// </summary>
    [ComVisible(false)]
    public class PropertyValue
    {
        /// <summary>
        /// MasterID is an int and defaults to zero when unset; the string and object members
        /// default to null.
        /// </summary>
        private int _masterID;
        private string _name;
        private string _storedValue;
        private string _displayValue;
        /// <summary>
        /// DateValue, DateTimeValue and ListSelectionValues are alternatives to StoredValue for
        /// typed values; any of them may be null when the value is of another kind.
        /// </summary>
        private SimpleDate _dateValue;
        private SimpleDateTime _dateTimeValue;
        /// <summary>
        /// An empty list and a null list are separate states here; nothing in this class treats
        /// them as the same.
        /// </summary>
        private List<string> _listSelectionValues;
        private string _instanceID;

        /// <summary>
        /// MasterID and InstanceID are separate members, one an int and one a string, so one cannot
        /// stand in for the other.
        /// </summary>
        public int MasterID { get { return _masterID; } set { _masterID = value; } }
        /// <summary>
        /// This name of the property value
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// This is the value that can be parsed
        /// </summary>
        public string StoredValue { get { return _storedValue; } set { _storedValue = value; } }
        /// <summary>
        /// This is the value to be displayed for the user
        /// </summary>
        public string DisplayValue { get { return _displayValue; } set { _displayValue = value; } }
        /// <summary>
        /// If the property value is a date, this property value will have the value set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public SimpleDate DateValue { get { return _dateValue; } set { _dateValue = value; } }
        /// <summary>
        /// If the property value is a datetime then the datetimevalue property will have the value set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public SimpleDateTime DateTimeValue { get { return _dateTimeValue; } set { _dateTimeValue = value; } }
        /// <summary>
        /// This is the string collection of list selection values
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<string> ListSelectionValues { get { return _listSelectionValues; } set { _listSelectionValues = value; } }
        /// <summary>
        /// InstanceID is optional and stays null when it is not sent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string InstanceID { get { return _instanceID; } set { _instanceID = value; } }
    };
}
