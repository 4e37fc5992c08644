/*
 * Describes a file held remotely: its name, absolute and relative URLs, a thumbnail URL and
 * several identifiers. All members are plain field-backed properties, and nothing keeps the
 * absolute and relative URLs consistent with each other.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class RemoteDescriptionFile
	{
		private string fileName;

		private string fileUrl;

		private string relativeFileUrl;

		/// <summary>
		/// Nullable so a missing upload ID (null) differs from 0; propertyDescriptionFieldID below
		/// follows the same rule.
		/// </summary>
		private int? uploadID;

		private string s3FileID;

		private string thumbnailUrl;

		private int? propertyDescriptionFieldID;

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

		public string FileUrl
		{
			get
			{
				return fileUrl;
			}
			set
			{
				fileUrl = value;
			}
		}

		public string RelativeFileUrl
		{
			get
			{
				return relativeFileUrl;
			}
			set
			{
				relativeFileUrl = value;
			}
		}

		public int? UploadID
		{
			get
			{
				return uploadID;
			}
			set
			{
				uploadID = value;
			}
		}

		public string S3FileID
		{
			get
			{
				return s3FileID;
			}
			set
			{
				s3FileID = value;
			}
		}

		public string ThumbnailUrl
		{
			get
			{
				return thumbnailUrl;
			}
			set
			{
				thumbnailUrl = value;
			}
		}

		/// <summary>
		/// Only this member is marked optional with IsRequired = false; the other members carry no
		/// data-contract attribute.
		/// </summary>
		[DataMember(IsRequired = false)]
		public int? PropertyDescriptionFieldID
		{
			get
			{
				return propertyDescriptionFieldID;
			}
			set
			{
				propertyDescriptionFieldID = value;
			}
		}
	}
}
