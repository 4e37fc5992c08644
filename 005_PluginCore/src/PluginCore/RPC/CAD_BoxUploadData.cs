/*
 * Groups the columns, folders and shared box properties for a box upload, with optional
 * status-column and package settings that payloads may omit.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class CAD_BoxUploadData
	{
		public List<PririLorColumn> Columns { get; set; }
		public List<PririLorFolder> Folders { get; set; }
		public List<CAD_BoxProperty> Properties { get; set; }
		[DataMember(IsRequired = false)]
		public bool ShowStatusColumn { get; set; }

		[DataMember(IsRequired = false)]
		public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }
		[DataMember(IsRequired = false)]
		public bool PackageRequired { get; set; }
	}
}
