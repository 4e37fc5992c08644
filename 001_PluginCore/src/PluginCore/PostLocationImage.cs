/*
 * Holds one location image for transfer: raw bytes, a file name, an image type, optional key-value
 * metadata and an optional binary-store identifier. Each property reads and writes its backing
 * field directly, with no validation or copying.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore
{
    namespace RPC
    {
        /// <summary>
        /// CA1812 is suppressed so code analysis does not report the class as never instantiated,
        /// and ComVisible(false) keeps it hidden from COM.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class PostLocationImage
        {

            private List<KeyValueShared> metadata;

            public List<KeyValueShared> Metadata
            {
                get { return metadata; }
                set { metadata = value; }
            }

            /// <summary>
            /// The getter hands back the same array it stores, so a caller who changes the bytes
            /// changes this object too.
            /// </summary>
            private byte[] data = null;

            public byte[] Data
            {
                get { return data; }
                set { data = value; }
            }

            /// <summary>
            /// Type is Local unless a caller sets something else.
            /// </summary>
            private LocationImageTypeEnum type = LocationImageTypeEnum.Local;

            public LocationImageTypeEnum Type
            {
                get { return type; }
                set { type = value; }
            }

            private string fileName = null;

            public string FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            private string binaryStoreGuid;

            [DataMember(IsRequired = false)]
            public string BinaryStoreGuid
            {
                get { return binaryStoreGuid; }
                set { binaryStoreGuid = value; }
            }
        }
    }
}
