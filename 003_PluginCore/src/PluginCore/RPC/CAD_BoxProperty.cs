/*
 * Describes one property of a box file. The value can sit in a text slot, a date slot or a
 * dropdown slot, and PropertyType tells which kind applies. Flags mark it as editable, edited or
 * hidden. Nothing here links the type to its slots or keeps the slots in agreement, so code that
 * reads a value must choose the slot from PropertyType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxProperty
    {
        DateTime? _DummyDateTime;
        List<string> _DropdownValues;
        string _PropertyName;
        bool _IsEditable;
        /// <summary>
        /// Apart from IsEditable: either flag can be set without the other.
        /// </summary>
        bool _IsEdited;
        string _Name;
        /// <summary>
        /// Not nullable, so an unset definition ID reads as 0.
        /// </summary>
        int _PropertyDefinitionMasterID;
        PropertyTypeEnum _PropertyType;
        string _DisplayValue;
        string _TextValue;
        DateTime? _DateTimeValue;
        CAD_Dropdown _DropdownValue;
        bool _Hidden;
        /// <summary>
        /// Lists the asset types for which this property is required. It is null until assigned.
        /// </summary>
        List<AssetTypeEnum> _RequiredForAssetTypes;

        public DateTime? DummyDateTime { get { return _DummyDateTime; } set { _DummyDateTime = value; } }

        /// <summary>
        /// A plain string list held apart from DropdownValue, which holds a full CAD_Dropdown with
        /// keys.
        /// </summary>
        public List<string> DropdownValues { get { return _DropdownValues; } set { _DropdownValues = value; } }

        public string PropertyName { get { return _PropertyName; } set { _PropertyName = value; } }

        /// <summary>
        /// Determines whether property is editable or not.
        /// </summary>
        public bool IsEditable { get { return _IsEditable; } set { _IsEditable = value; } }

        public bool IsEdited { get { return _IsEdited; } set { _IsEdited = value; } }

        public string Name { get { return _Name; } set { _Name = value; } }

        public int PropertyDefinitionMasterID { get { return _PropertyDefinitionMasterID; } set { _PropertyDefinitionMasterID = value; } }

        /// <summary>
        /// The property type.
        /// </summary>
        public PropertyTypeEnum PropertyType { get { return _PropertyType; } set { _PropertyType = value; } }

        public string DisplayValue { get { return _DisplayValue; } set { _DisplayValue = value; } }

        public string TextValue { get { return _TextValue; } set { _TextValue = value; } }

        /// <summary>
        /// The value of a date time property.
        /// </summary>
        public DateTime? DateTimeValue { get { return _DateTimeValue; } set { _DateTimeValue = value; } }

        /// <summary>
        /// The value of a dropdown property.
        /// </summary>
        public CAD_Dropdown DropdownValue { get { return _DropdownValue; } set { _DropdownValue = value; } }

        public bool Hidden { get { return _Hidden; } set { _Hidden = value; } }

        public List<AssetTypeEnum> RequiredForAssetTypes { get { return _RequiredForAssetTypes; } set { _RequiredForAssetTypes = value; } }
    }
}
