/*
 * Describes one property of a file entry: its name, definition id and type, with separate slots
 * for a text, a date and a dropdown value, plus flags for editing and visibility. The class only
 * holds data. Setting PropertyType neither clears nor picks among the value slots, so the reader
 * decides which slot to use. The lists start as null and are returned by reference, so any change
 * a caller makes to them shows up here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxProperty
    {
        private DateTime? _dummyDateTime;

        private List<String> _dropdownValues;

        private string _propertyName;

        private bool _isEditable;

        /// <summary>
        /// IsEdited is a separate flag from IsEditable. Nothing in this class sets it when a value
        /// changes, so the code that edits a value has to set it.
        /// </summary>
        private bool _isEdited;

        private string _name;

        /// <summary>
        /// This id is not nullable, so an unset instance reads 0 rather than null.
        /// </summary>
        private int _propertyDefinitionMasterID;

        private PropertyTypeEnum _propertyType;

        private string _displayValue;

        private string _textValue;

        private DateTime? _dateTimeValue;

        private CAD_Dropdown _dropdownValue;

        private bool _hidden;

        private List<AssetTypeEnum> _requiredForAssetTypeEnums;

        public DateTime? DummyDateTime
        {
            get { return _dummyDateTime; }
            set { _dummyDateTime = value; }
        }

        /// <summary>
        /// DropdownValues is a plain string list kept apart from DropdownValue, and neither one
        /// updates the other.
        /// </summary>
        public List<string> DropdownValues
        {
            get { return _dropdownValues; }
            set { _dropdownValues = value; }
        }

        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set { _isEditable = value; }
        }

        public bool IsEdited
        {
            get { return _isEdited; }
            set { _isEdited = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int PropertyDefinitionMasterID
        {
            get { return _propertyDefinitionMasterID; }
            set { _propertyDefinitionMasterID = value; }
        }

        public PropertyTypeEnum PropertyType
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }
        public string DisplayValue
        {
            get { return _displayValue; }
            set { _displayValue = value; }
        }

        public string TextValue
        {
            get { return _textValue; }
            set { _textValue = value; }
        }

        public DateTime? DateTimeValue
        {
            get { return _dateTimeValue; }
            set { _dateTimeValue = value; }
        }

        public CAD_Dropdown DropdownValue
        {
            get { return _dropdownValue; }
            set { _dropdownValue = value; }
        }

        public bool Hidden
        {
        get { return _hidden; }
        set { _hidden = value; }
        }

        /// <summary>
        /// Backed by _requiredForAssetTypeEnums. Both a null list and an empty list are possible,
        /// and this class does not tell them apart.
        /// </summary>
        public List<AssetTypeEnum> RequiredForAssetTypes
        {
        get { return _requiredForAssetTypeEnums; }
        set { _requiredForAssetTypeEnums = value; }
        }
    }
}
