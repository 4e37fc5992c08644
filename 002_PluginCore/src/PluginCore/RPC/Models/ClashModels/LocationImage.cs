/*
 * Carries one clash-location snapshot: raw image bytes, their type, a file name, key/value
 * metadata and a storage identifier string.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LocationImage
	{
		public List<KeyValueShared> Metadata;

		public byte[] Data;

		public LocationImageTypeEnum Type;

		public string FileName;

		public string BinaryStoreGuid;
	}
}
