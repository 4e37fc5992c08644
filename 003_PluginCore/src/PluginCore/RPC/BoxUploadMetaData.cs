/*
 * Gathers the values sent with one upload: a file name, optional target IDs, a property list, and
 * optional status, path, log and package values. Properties are stored as given, and
 * ComVisible(false) hides the class from COM.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BoxUploadMetaData
	{
		string _filename;
		public string Filename
		{
			get { return _filename; }
			set
			{
				_filename = value;
			}
		}

		int? _masterID;
		public int? MasterID
		{
			get { return _masterID; }
			set
			{
				_masterID = value;
			}
		}

		/// <summary>
		/// DataMember(IsRequired = false) tells a DataContractSerializer that this member may be
		/// absent, and because the type is int? the property then stays null.
		/// </summary>
		int? _areaFileID;
		[DataMember(IsRequired = false)]
		public int? AreaFileID
		{
			get { return _areaFileID; }
			set
			{
				_areaFileID = value;
			}
		}

		int? _folderID;
		public int? FolderID
		{
			get { return _folderID; }
			set
			{
				_folderID = value;
			}
		}

		/// <summary>
		/// Null until a caller assigns a list, so readers must handle null as well as an empty
		/// list.
		/// </summary>
		List<KeyValueIntString> _properties;
		public List<KeyValueIntString> Properties
		{
			get { return _properties; }
			set
			{
				_properties = value;
			}
		}


		int? _statusCodeID;
		[DataMember(IsRequired = false)]
		public int? StatusCodeID
		{
			get { return _statusCodeID; }
			set
			{
				_statusCodeID = value;
			}
		}

		string _DBEpdfFilePath;
		[DataMember(IsRequired = false)]
		public string DbePdfFilePath
		{
			get { return _DBEpdfFilePath; }
			set
			{
				_DBEpdfFilePath = value;
			}
		}

		int? _uploadLogID;
		[DataMember(IsRequired = false)]
		public int? UploadLogID
		{
			get { return _uploadLogID; }
			set
			{
				_uploadLogID = value;
			}
		}

		int? _selectedPackageID;
		[DataMember(IsRequired = false)]
		public int? SelectedPackageID
		{
			get { return _selectedPackageID; }
			set
			{
				_selectedPackageID = value;
			}
		}
	}
}
