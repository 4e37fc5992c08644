/*
 * Describes one property of a file record: its names, type, edit and visibility flags, and its
 * value as text, a date-time or a dropdown. RequiredForAssetTypes lists the asset types that mark
 * it as required.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    public class CAD_BoxProperty
    {
        public DateTime? DummyDateTime { get; set; }
        public List<string> DropdownValues { get; set; }
        public string PropertyName { get; set; }
        public bool IsEditable { get; set; }
        public bool IsEdited { get; set; }
        public string Name { get; set; }
        public int PropertyDefinitionMasterID { get; set; }
        public PropertyTypeEnum PropertyType { get; set; }
        public string DisplayValue { get; set; }
        public string TextValue { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public CAD_Dropdown DropdownValue { get; set; }
        public bool Hidden { get; set; }
        public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }
    }
}
