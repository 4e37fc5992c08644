/*
 * Describes one editable property of a file as plain properties over private fields. The value
 * sits in separate slots (TextValue, DateTimeValue, DropdownValue) next to a DisplayValue string,
 * and PropertyType is the tag next to them. Nothing in the class chooses a slot or keeps
 * DisplayValue in step with the typed value.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxProperty
    {
        private DateTime? _DummyDateTime;
        public DateTime? DummyDateTime { get => _DummyDateTime; set => _DummyDateTime = value; }
        /// <summary>
        /// Null until assigned, and kept separately from the entries inside DropdownValue.
        /// </summary>
        private List<string> _DropdownValues;
        public List<string> DropdownValues { get => _DropdownValues; set => _DropdownValues = value; }
        private string _PropertyName;
        public string PropertyName { get => _PropertyName; set => _PropertyName = value; }
        private bool _IsEditable;
        public bool IsEditable { get => _IsEditable; set => _IsEditable = value; }
        /// <summary>
        /// Defaults to false and is never changed here; whoever edits the value must set it.
        /// </summary>
        private bool _IsEdited;
        public bool IsEdited { get => _IsEdited; set => _IsEdited = value; }
        private string _Name;
        public string Name { get => _Name; set => _Name = value; }
        /// <summary>
        /// Not nullable, so an unset definition ID reads as 0.
        /// </summary>
        private int _PropertyDefinitionMasterID;
        public int PropertyDefinitionMasterID { get => _PropertyDefinitionMasterID; set => _PropertyDefinitionMasterID = value; }
        private PropertyTypeEnum _PropertyType;
        public PropertyTypeEnum PropertyType { get => _PropertyType; set => _PropertyType = value; }
        private string _DisplayValue;
        public string DisplayValue { get => _DisplayValue; set => _DisplayValue = value; }
        private string _TextValue;
        public string TextValue { get => _TextValue; set => _TextValue = value; }
        /// <summary>
        /// Nullable, so null means no date, unlike a default DateTime.
        /// </summary>
        private DateTime? _DateTimeValue;
        public DateTime? DateTimeValue { get => _DateTimeValue; set => _DateTimeValue = value; }
        private CAD_Dropdown _DropdownValue;
        public CAD_Dropdown DropdownValue { get => _DropdownValue; set => _DropdownValue = value; }
        private bool _Hidden;
        public bool Hidden { get => _Hidden; set => _Hidden = value; }
        /// <summary>
        /// Null until assigned; an empty or null list both mean no asset type is listed.
        /// </summary>
        private List<AssetTypeEnum> _RequiredForAssetTypes;
        public List<AssetTypeEnum> RequiredForAssetTypes { get => _RequiredForAssetTypes; set => _RequiredForAssetTypes = value; }
    }
}
