/*
 * Carries the metadata that goes with an upload: a file name, optional IDs for master, area file,
 * folder, status code, upload log and selected package, a PDF path and a list of KeyValueIntString
 * properties. Every ID is Nullable<Int32>, so an unset ID reads null rather than 0. The properties
 * list stays null until a caller assigns one. Some members carry DataMember attributes and the
 * rest carry none.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxUploadMetaData
    {
        private String _Filename;
        public String Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }

        private Nullable<Int32> _MasterID;
        public Nullable<Int32> MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }

        private Nullable<Int32> _AreaFileID;
        /// <summary>
        /// DataMember with IsRequired = false tells a data-contract serializer that honours the
        /// attribute that this member may be absent. StatusCodeID, DbePdfFilePath, UploadLogID and
        /// SelectedPackageID carry the same marking. Filename, MasterID, FolderID and Properties
        /// have no such attribute.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<Int32> AreaFileID
        {
            get { return _AreaFileID; }
            set { _AreaFileID = value; }
        }

        private Nullable<Int32> _FolderID;
        public Nullable<Int32> FolderID
        {
            get { return _FolderID; }
            set { _FolderID = value; }
        }

        private List<KeyValueIntString> _Properties;
        public List<KeyValueIntString> Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        private Nullable<Int32> _StatusCodeID;
        [DataMember(IsRequired = false)]
        public Nullable<Int32> StatusCodeID
        {
            get { return _StatusCodeID; }
            set { _StatusCodeID = value; }
        }

        private String _DbePdfFilePath;
        [DataMember(IsRequired = false)]
        public String DbePdfFilePath
        {
            get { return _DbePdfFilePath; }
            set { _DbePdfFilePath = value; }
        }

        private Nullable<Int32> _UploadLogID;
        [DataMember(IsRequired = false)]
        public Nullable<Int32> UploadLogID
        {
            get { return _UploadLogID; }
            set { _UploadLogID = value; }
        }

        private Nullable<Int32> _SelectedPackageID;
        [DataMember(IsRequired = false)]
        public Nullable<Int32> SelectedPackageID
        {
            get { return _SelectedPackageID; }
            set { _SelectedPackageID = value; }
        }
    }
}
