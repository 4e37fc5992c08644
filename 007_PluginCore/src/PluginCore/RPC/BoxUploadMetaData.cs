/*
 * Carries the metadata sent with a file upload. It holds the file name and optional IDs for
 * master, area file, folder, status code, upload log and selected package. It also holds a list of
 * key/value properties and a PDF file path. Each property is a direct accessor over its field, and
 * the class does no checks, so any mix of set and unset values can be sent.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxUploadMetaData
    {
        private String _filename;
        /// <summary>
        /// Nullable IDs start as null, which keeps "not given" apart from a real ID of 0.
        /// </summary>
        private int? _masterID;
        private int? _areaFileID;
        private int? _folderID;
        /// <summary>
        /// Null until assigned; nothing here creates the list for the caller.
        /// </summary>
        private List<KeyValueIntString> _properties;
        private int? _statusCodeID;
        private String _dbePdfFilePath;
        private int? _uploadLogID;
        private int? _selectedPackageID;

        public String Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        public int? MasterID
        {
            get { return _masterID; }
            set { _masterID = value; }
        }
        /// <summary>
        /// IsRequired = false marks this member as optional to a data-contract serializer, so its
        /// absence does not by itself fail deserialization. The same holds for the other members
        /// marked this way below.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get { return _areaFileID; }
            set { _areaFileID = value; }
        }
        public int? FolderID
        {
            get { return _folderID; }
            set { _folderID = value; }
        }
        public List<KeyValueIntString> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        [DataMember(IsRequired = false)]
        public int? StatusCodeID
        {
            get { return _statusCodeID; }
            set { _statusCodeID = value; }
        }
        [DataMember(IsRequired = false)]
        public String DbePdfFilePath
        {
            get { return _dbePdfFilePath; }
            set { _dbePdfFilePath = value; }
        }
        [DataMember(IsRequired = false)]
        public int? UploadLogID
        {
            get { return _uploadLogID; }
            set { _uploadLogID = value; }
        }
        [DataMember(IsRequired = false)]
        public int? SelectedPackageID
        {
            get { return _selectedPackageID; }
            set { _selectedPackageID = value; }
        }
    }
}
