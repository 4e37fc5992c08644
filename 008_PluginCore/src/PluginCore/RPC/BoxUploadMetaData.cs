/*
 * Carries the metadata for an upload: the file name, optional ids for master, area file, folder,
 * status code, upload log and selected package, a property list and a PDF path. Every property
 * passes straight through to its field. The nullable ints let a caller leave an id unset instead
 * of sending zero.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Web;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxUploadMetaData
    {
        private string _filename;
        private int? _masterId;
        private int? _areaFileId;
        private int? _folderId;
        private List<KeyValueIntString> _properties;
        private int? _statusCodeId;
        private string _dbePdfFilePath;
        private int? _uploadLogId;
        private int? _selectedPackageId;
        public string Filename { get { return _filename; } set { _filename = value; } }

        public int? MasterID { get { return _masterId; } set { _masterId = value; } }

        /// <summary>
        /// IsRequired = false on this member and the later marked ones means serialized input may
        /// omit them; Filename, MasterID, FolderID and Properties carry no such attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID { get { return _areaFileId; } set { _areaFileId = value; } }

        public int? FolderID { get { return _folderId; } set { _folderId = value; } }

        public List<KeyValueIntString> Properties { get { return _properties; } set { _properties = value; } }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? StatusCodeID { get { return _statusCodeId; } set { _statusCodeId = value; } }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string DbePdfFilePath { get { return _dbePdfFilePath; } set { _dbePdfFilePath = value; } }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? UploadLogID { get { return _uploadLogId; } set { _uploadLogId = value; } }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? SelectedPackageID { get { return _selectedPackageId; } set { _selectedPackageId = value; } }
    }
}
