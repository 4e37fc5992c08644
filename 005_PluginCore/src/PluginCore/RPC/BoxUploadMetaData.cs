/*
 * Describes one file upload as settable properties: the filename, optional IDs for master, area
 * file, folder, status code, upload log and package, a list of integer-keyed string properties,
 * and a PDF path. Each nullable ID uses null for no value rather than 0. Five properties carry
 * DataMember(IsRequired = false), so a serializer that honours that attribute accepts input
 * without them and leaves them null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxUploadMetaData
    {
        private string filename;
        private int? masterID;
        private int? areaFileID;
        private int? folderID;
        /// <summary>
        /// Null until assigned; the setter keeps the caller's list reference rather than a copy,
        /// and an empty list or duplicate keys pass through unchecked.
        /// </summary>
        private List<KeyValueIntString> properties;
        private int? statusCodeID;
        private string dbePdfFilePath;
        private int? uploadLogID;
        private int? selectedPackageID;

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }
        public int? MasterID
        {
            get
            {
                return masterID;
            }
            set
            {
                masterID = value;
            }
        }

        /// <summary>
        /// IsRequired = false lets input lacking this member leave it null instead of failing,
        /// while MasterID and FolderID carry no such attribute.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get
            {
                return areaFileID;
            }
            set
            {
                areaFileID = value;
            }
        }
        public int? FolderID
        {
            get
            {
                return folderID;
            }
            set
            {
                folderID = value;
            }
        }
        public List<KeyValueIntString> Properties
        {
            get
            {
                return properties;
            }
            set
            {
                properties = value;
            }
        }
        [DataMember(IsRequired = false)]
        public int? StatusCodeID
        {
            get
            {
                return statusCodeID;
            }
            set
            {
                statusCodeID = value;
            }
        }
        [DataMember(IsRequired = false)]
        public string DbePdfFilePath
        {
            get
            {
                return dbePdfFilePath;
            }
            set
            {
                dbePdfFilePath = value;
            }
        }
        [DataMember(IsRequired = false)]
        public int? UploadLogID
        {
            get
            {
                return uploadLogID;
            }
            set
            {
                uploadLogID = value;
            }
        }
        [DataMember(IsRequired = false)]
        public int? SelectedPackageID
        {
            get
            {
                return selectedPackageID;
            }
            set
            {
                selectedPackageID = value;
            }
        }
    }
}
