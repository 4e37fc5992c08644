/*
 * Describes one property of a file for the RPC layer: its name and definition ID, its
 * PropertyType, flags for editability, edit state and visibility, and separate slots for text,
 * date, single-dropdown and list values. The class only stores fields. Nothing here picks which
 * value slot applies for a given PropertyType or enforces that only one slot is filled.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxProperty
    {
        private DateTime? _DummyDateTime;
        public DateTime? DummyDateTime
        {
            get { return _DummyDateTime; }
            set { _DummyDateTime = value; }
        }

        private List<string> _DropdownValues;
        public List<string> DropdownValues
        {
            get { return _DropdownValues; }
            set { _DropdownValues = value; }
        }

        private string _PropertyName;
        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }
     
        /// <summary>
        /// IsEditable and IsEdited are independent plain flags; the class does not stop IsEdited
        /// from being set on a property that is not editable.
        /// </summary>
        private bool _IsEditable;
        public bool IsEditable
        {
            get { return _IsEditable; }
            set { _IsEditable = value; }
        }
        
        private bool _IsEdited;
        public bool IsEdited
        {
            get { return _IsEdited; }
            set { _IsEdited = value; }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Unlike the nullable IDs on CAD_BoxFile, this is a plain int, so an unset definition
        /// reads as 0 rather than null.
        /// </summary>
        private int _PropertyDefinitionMasterID;
        public int PropertyDefinitionMasterID
        {
            get { return _PropertyDefinitionMasterID; }
            set { _PropertyDefinitionMasterID = value; }
        }
                
        private PropertyTypeEnum _PropertyType;
        public PropertyTypeEnum PropertyType
        {
            get { return _PropertyType; }
            set { _PropertyType = value; }
        }

        private string _DisplayValue;
        public string DisplayValue
        {
            get { return _DisplayValue; }
            set { _DisplayValue = value; }
        }

        private string _TextValue;
        public string TextValue
        {
            get { return _TextValue; }
            set { _TextValue = value; }
        }

        /// <summary>
        /// DateTimeValue and DummyDateTime are separate nullable fields, and setting one leaves the
        /// other unchanged.
        /// </summary>
        private DateTime? _DateTimeValue;
        public DateTime? DateTimeValue
        {
            get { return _DateTimeValue; }
            set { _DateTimeValue = value; }
        }

        private CAD_Dropdown _DropdownValue;
        public CAD_Dropdown DropdownValue
        {
            get { return _DropdownValue; }
            set { _DropdownValue = value; }
        }

        private bool _Hidden;
        public bool Hidden
        {
            get { return _Hidden; }
            set { _Hidden = value; }
        }

        /// <summary>
        /// Null until assigned, so readers must check for null before testing membership.
        /// </summary>
        private List<AssetTypeEnum> _RequiredForAssetTypes;
        public List<AssetTypeEnum> RequiredForAssetTypes
        {
            get { return _RequiredForAssetTypes; }
            set { _RequiredForAssetTypes = value; }
        }



    }
}
