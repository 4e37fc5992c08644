/*
 * Carries one image upload as a mutable data object: raw bytes, a file name, an image type,
 * key-value metadata and an optional store identifier. Each property only reads or writes its
 * field, so nothing is validated, and the byte array and metadata list are kept by reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class PostLocationImage
	{
		private List<KeyValueShared> metadata;

		private byte[] data;

		private LocationImageTypeEnum type;

		private string fileName;

		private string binaryStoreGuid;

		public List<KeyValueShared> Metadata
		{
			get
			{
				return metadata;
			}
			set
			{
				metadata = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		public LocationImageTypeEnum Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		/// <summary>
		/// IsRequired = false lets data-contract serializers accept a payload without this member,
		/// in which case it stays null.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string BinaryStoreGuid
		{
			get
			{
				return binaryStoreGuid;
			}
			set
			{
				binaryStoreGuid = value;
			}
		}
	}
}
