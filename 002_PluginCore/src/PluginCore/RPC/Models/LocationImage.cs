/*
 * Holds one location image: raw bytes, file name, key/value metadata and a storage identifier
 * string.
 */
using System.Collections.Generic;

namespace PluginCore.RPC.Models
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LocationImage
	{
		public List<KeyValueShared> Metadata;

		public byte[] Data;

		public string FileName;

		public string BinaryStoreGuid;
	}
}
