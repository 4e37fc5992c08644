namespace PluginCore.RPC
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// External property
    /// </summary>
    [ComVisible(false)]
    public class PririLorProperty
    {
        /// <summary>
        /// No setter validates this or any other member, so each field holds whatever was last
        /// assigned, including null for the reference types.
        /// </summary>
        private int propertyDefinitionMasterID;
        private PropertyTypeEnum propertyType;
        /// <summary>
        /// Holds the value for string, number and yes/no properties as text, so numbers and yes/no
        /// answers are not type checked here.
        /// </summary>
        private string dummyString;
        /// <summary>
        /// Nullable so that a date property can carry no value; a non-date property would
        /// presumably leave it null.
        /// </summary>
        private DateTime? dummyDateTime;
        /// <summary>
        /// Only meaningful for dropdown-type properties; the list is stored by reference, so
        /// changes made through the getter reach this object.
        /// </summary>
        private List<string> dropdownValues;
        private string propertyName;

        /// <summary>
        /// Gets or sets Id of the property definition master.
        /// </summary>
        /// <value>
        /// The property definition master unique identifier.
        /// </value>
        public int PropertyDefinitionMasterID
        {
            get => this.propertyDefinitionMasterID;
            set => this.propertyDefinitionMasterID = value;
        }

        /// <summary>
        /// Gets or sets the type of the property.
        /// </summary>
        /// <value>
        /// The type of the property.
        /// </value>
        public PropertyTypeEnum PropertyType
        {
            get => this.propertyType;
            set => this.propertyType = value;
        }

        /// <summary>
        /// Gets or sets the value for String/Number/Yes/No
        /// </summary>
        /// <value>
        /// The dummy string.
        /// </value>
        public string DummyString
        {
            get => this.dummyString;
            set => this.dummyString = value;
        }

        /// <summary>
        /// Gets or sets the value for Date property
        /// </summary>
        /// <value>
        /// The dummy date time.
        /// </value>
        public DateTime? DummyDateTime
        {
            get => this.dummyDateTime;
            set => this.dummyDateTime = value;
        }

        /// <summary>
        /// Gets or sets the drop down values.
        /// </summary>
        /// <value>
        /// The drop down values.
        /// </value>
        public List<string> DropdownValues
        {
            get => this.dropdownValues;
            set => this.dropdownValues = value;
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        public string PropertyName
        {
            get => this.propertyName;
            set => this.propertyName = value;
        }
    }
}
