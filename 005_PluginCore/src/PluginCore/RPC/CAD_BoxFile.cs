/*
 * Data shapes for one file's box record passed through the RPC layer. A CAD_BoxFile carries names,
 * identifiers, version, asset type and status choices, plus a list of CAD_BoxProperty entries. IDs
 * are nullable ints, so an absent ID is null rather than zero. Each property keeps text, date-time
 * and dropdown value slots next to its PropertyType.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM exposure, so only .NET callers see it.
    /// </summary>
    [ComVisible(false)]
    public class CAD_BoxFile
    {

        public string Name { get; set; }
        /// <summary>
        /// Marked not required for serialization, so a payload may leave it out and it keeps its
        /// default of null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }
        public string ExternalID { get; set; }
        public int? MasterID { get; set; }
        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }
        public int? FolderID { get; set; }

        public string Version { get; set; }
        public bool ModelFile { get; set; }
        public string AssetTypeName { get; set; }
        public List<CAD_BoxProperty> Properties { get; set; }
        /// <summary>
        /// Optional in payloads; when absent it stays false.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get; set; }
        public string Path { get; set; }
        public CAD_Dropdown AssetTypeDropdown { get; set; }
        public CAD_Dropdown StatusDropdown { get; set; }
    }

    [ComVisible(false)]
    public class CAD_BoxProperty
    {
        /// <summary>
        /// Nullable, so null means no date is set.
        /// </summary>
        public System.DateTime? DummyDateTime { get; set; }
        public List<string> DropdownValues { get; set; }
        public string PropertyName { get; set; }
        public bool IsEditable { get; set; }
        /// <summary>
        /// IsEditable and IsEdited are separate flags, so a property can be editable without having
        /// been changed.
        /// </summary>
        public bool IsEdited { get; set; }

        public string Name { get; set; }
        public int PropertyDefinitionMasterID { get; set; }
        public PropertyTypeEnum PropertyType { get; set; }

        public string DisplayValue { get; set; }
        public string TextValue { get; set; }
        /// <summary>
        /// TextValue, DateTimeValue and DropdownValue are parallel slots on the same property.
        /// </summary>
        public System.DateTime? DateTimeValue { get; set; }
        public CAD_Dropdown DropdownValue { get; set; }
        public bool Hidden { get; set; }
        public List<AssetTypeEnum> RequiredForAssetTypes { get; set; }
    }
}
