using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    /// <summary>
    /// Holds info about an individual PropertyDefinition
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorProperty
    {
        /// <summary>
        /// The BIMDataEntry PropertyDefinitionMasterID
        /// </summary>
        private int propertyDefinitionMasterID;
        /// <summary>
        /// Gets or sets the BIMDataEntry PropertyDefinitionMasterID
        /// </summary>
        public int PropertyDefinitionMasterID { get { return propertyDefinitionMasterID; } set { propertyDefinitionMasterID = value; } }

        /// <summary>
        /// The BIMDataEntry PropertyType
        /// </summary>
        private PropertyTypeEnum propertyType;
        /// <summary>
        /// Gets or sets the BIMDataEntry PropertyType
        /// </summary>
        public PropertyTypeEnum PropertyType { get { return propertyType; } set { propertyType = value; } }

        /// <summary>
        /// The String value (if the BIMDataEntry PropertyType is a String, Section, or Dropdown)
        /// </summary>
        private string dummy_string;
        /// <summary>
        /// Gets or sets the String value
        /// </summary>
        public string DummyString { get { return dummy_string; } set { dummy_string = value; } }

        /// <summary>
        /// The DateTime value (if the BIMDataEntry PropertyType is a DateTime)
        /// </summary>
        private DateTime? dummy_datetime;
        /// <summary>
        /// Gets or sets the DateTime value
        /// </summary>
        public DateTime? DummyDateTime { get { return dummy_datetime; } set { dummy_datetime = value; } }

        /// <summary>
        /// The dropdown values (if the BIMDataEntry PropertyType is a Dropdown)
        /// </summary>
        private List<string> dropdown_values;
        /// <summary>
        /// Gets or sets the dropdown values
        /// </summary>
        public List<string> DropdownValues { get { return dropdown_values; } set { dropdown_values = value; } }

        /// <summary>
        /// The BIMDataEntry PropertyDefinition PropertyName
        /// </summary>
        private string propertyName;
        /// <summary>
        /// Gets or sets the BIMDataEntry PropertyDefinition PropertyName
        /// </summary>
        public string PropertyName { get { return propertyName; } set { propertyName = value; } }
    }
}
