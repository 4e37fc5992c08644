/*
 * Describes one file held remotely: its name, an absolute and a relative URL, a thumbnail URL, and
 * optional upload, storage and description-field identifiers. Each member is a field behind a
 * pass-through property with no initializer, so the strings start null and the nullable IDs start
 * without a value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class RemoteDescriptionFile
        {


            private string fileName;

            public string FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            private string fileUrl;

            public string FileUrl
            {
                get { return fileUrl; }
                set { fileUrl = value; }
            }

            /// <summary>
            /// Kept beside FileUrl as a separate value; neither URL is built from the other here,
            /// so callers must keep them consistent.
            /// </summary>
            private string relativeFileUrl;

            public string RelativeFileUrl
            {
                get { return relativeFileUrl; }
                set { relativeFileUrl = value; }
            }



            private int? uploadID;

            public int? UploadID
            {
                get { return uploadID; }
                set { uploadID = value; }
            }

            private string s3FileID;

            public string S3FileID
            {
                get { return s3FileID; }
                set { s3FileID = value; }
            }

            private string thumbnailUrl;

            public string ThumbnailUrl
            {
                get { return thumbnailUrl; }
                set { thumbnailUrl = value; }
            }

            /// <summary>
            /// Stays null unless set; DataMember marks it as optional, the only member in this
            /// class so marked.
            /// </summary>
            private int? propertyDescriptionFieldID;

            [DataMember(IsRequired = false)]
            public int? PropertyDescriptionFieldID
            {
                get { return propertyDescriptionFieldID; }
                set { propertyDescriptionFieldID = value; }
            }
        }
    }
}
