/*
 * Holds one file record passed over RPC: its name, external and master identifiers, location,
 * version, asset type, properties and status choices. Nullable ints let identifiers and the chosen
 * status be absent. Two CAD_Dropdown members carry the asset type and the status as selectable
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    public class CAD_BoxFile
    {
        public string Name { get; set; }
        /// <summary>
        /// Five members here carry DataMember(IsRequired = false), which declares them optional.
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
}
