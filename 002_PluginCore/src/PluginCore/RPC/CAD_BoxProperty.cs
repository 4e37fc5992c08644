/*
 * Describes one property of a box file for RPC: its identity, its PropertyType, edit and
 * visibility flags, and a value kept in one of several typed slots (TextValue, DateTimeValue,
 * DropdownValue) alongside a DisplayValue string. Nothing in the class ties a filled slot to
 * PropertyType or clears the others when one is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxProperty
    {
        private DateTime? dummyDateTime;
        public DateTime? DummyDateTime { get => dummyDateTime; set => dummyDateTime = value; }

        private List<string> dropdownValues;
        public List<string> DropdownValues { get => dropdownValues; set => dropdownValues = value; }

        private string propertyName;
        public string PropertyName { get => propertyName; set => propertyName = value; }

        /// <summary>
        /// IsEditable and IsEdited are separate flags, and setting one never changes the other.
        /// </summary>
        private bool isEditable;
        public bool IsEditable { get => isEditable; set => isEditable = value; }

        private bool isEdited;
        public bool IsEdited { get => isEdited; set => isEdited = value; }

        private string name;
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Unlike the nullable IDs elsewhere, this is a plain int, so an unset value reads as 0.
        /// </summary>
        private int propertyDefinitionMasterId;
        public int PropertyDefinitionMasterID { get => propertyDefinitionMasterId; set => propertyDefinitionMasterId = value; }

        private PropertyTypeEnum propertyType;
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }

        private string displayValue;
        public string DisplayValue { get => displayValue; set => displayValue = value; }

        private string textValue;
        public string TextValue { get => textValue; set => textValue = value; }

        /// <summary>
        /// Null here means no date, as distinct from a default DateTime.
        /// </summary>
        private DateTime? dateTimeValue;
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }

        private CAD_Dropdown dropdownValue;
        public CAD_Dropdown DropdownValue { get => dropdownValue; set => dropdownValue = value; }

        private bool hidden;
        public bool Hidden { get => hidden; set => hidden = value; }

        /// <summary>
        /// A null list and an empty list are both possible; this class does not turn one into the
        /// other.
        /// </summary>
        private List<AssetTypeEnum> requiredForAssetTypes;
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredForAssetTypes; set => requiredForAssetTypes = value; }
    }
}
