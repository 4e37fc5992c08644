using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	/// <summary>
	/// ComVisible(false) keeps this type out of COM type export, so it is reachable only from
	/// managed code.
	/// </summary>
	[ComVisible(false)]
	public class CAD_BoxFile
	{
		public string Name { get; set; }

		[DataMember(IsRequired = false)]
		public string ExistingBoxName { get; set; }

		public string ExternalID { get; set; }
		/// <summary>
		/// The nullable IDs here can be null, so a file may carry no master, area or folder ID.
		/// </summary>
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

		/// <summary>
		/// Nullable, so no status may be selected even when SelectableStatusKeyValues holds
		/// entries.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? SelectedStatusID { get; set; }
		public string Path { get; set; }
		public CAD_Dropdown AssetTypeDropdown { get; set; }
		public CAD_Dropdown StatusDropdown { get; set; }
	}
}
