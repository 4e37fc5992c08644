using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type used to store a value of an element property.
    /// </summary>
    [ComVisible(false)]
    public class PropertyValue
    {
        /// <summary>
        /// Get or Set the master id of the property value.
        /// </summary>
        public Int32 MasterID
        {
            // A plain int, so an unset id reads as 0.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the name of the property value.
        /// </summary>
        public String Name
        {
            get;
            set;
        }
        
        /// <summary>
        /// Get or Set the value that is saved to the database for the property
        /// </summary>
        public String StoredValue
        {
            // Kept separate from DisplayValue, so the saved form and the shown form may differ for
            // the same value.
            get;
            set;
        }
        
        /// <summary>
        /// Get or Set the value that is displayed to the user 
        /// </summary>
        public String DisplayValue
        {
            // Not derived from StoredValue here; each must be set on its own.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the date value of the property value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public SimpleDate DateValue { get; set; }

        /// <summary>
        /// Get or Set the dateTime value of the property value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public SimpleDateTime DateTimeValue { get; set; }

        /// <summary>
        /// Get or Set the selection list values of the property value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<String> ListSelectionValues { get; set; }

        /// <summary>
        /// Get or Set the instance id 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string InstanceID { get; set; }
    }
}
