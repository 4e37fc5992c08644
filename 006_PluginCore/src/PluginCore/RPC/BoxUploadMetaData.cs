/*
 * Carries the metadata sent with an upload: the file name, optional master, area file, folder,
 * status, upload log and package IDs, a path string and a list of key/value properties. Setters
 * store values as given. Several optional members are marked with DataMemberAttribute(IsRequired =
 * false).
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxUploadMetaData
    {
        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        /// <summary>
        /// Every ID in this class is a nullable int, so null means "not given" and is kept apart
        /// from 0.
        /// </summary>
        private int? _masterID;
        public int? MasterID
        {
            get { return _masterID; }
            set { _masterID = value; }
        }

        private int? _areaFileID;
        /// <summary>
        /// IsRequired = false marks this member as optional for data-contract serialization, so it
        /// may be absent from incoming data.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public int? AreaFileID
        {
            get { return _areaFileID; }
            set { _areaFileID = value; }
        }

        private int? _folderID;
        public int? FolderID
        {
            get { return _folderID; }
            set { _folderID = value; }
        }

        /// <summary>
        /// No initializer, so this is null until a caller assigns a list; code that adds entries
        /// must create it first.
        /// </summary>
        private List<KeyValueIntString> _properties;
        public List<KeyValueIntString> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        private int? _statusCodeID;
        [DataMemberAttribute(IsRequired = false)]
        public int? StatusCodeID
        {
            get { return _statusCodeID; }
            set { _statusCodeID = value; }
        }

        /// <summary>
        /// Stored exactly as given; nothing checks that the path exists or is well formed.
        /// </summary>
        private string _dbePdfFilePath;
        [DataMemberAttribute(IsRequired = false)]
        public string DbePdfFilePath
        {
            get { return _dbePdfFilePath; }
            set { _dbePdfFilePath = value; }
        }

        private int? _uploadLogID;
        [DataMemberAttribute(IsRequired = false)]
        public int? UploadLogID
        {
            get { return _uploadLogID; }
            set { _uploadLogID = value; }
        }
        private int? _selectedPackageID;
        [DataMemberAttribute(IsRequired = false)]
        public int? SelectedPackageID
        {
            get { return _selectedPackageID; }
            set { _selectedPackageID = value; }
        }
    }
}
