using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that wraps the parameters of a location image upload.
    /// </summary>
    [ComVisible(false)]
    public class PostLocationImage
    {
        /// <summary>
        /// Get or Set the name-value pair metadata information.
        /// </summary>
        public List<KeyValueShared> Metadata
        {
            // Sent alongside Data; a null list carries no metadata entries, since nothing here
            // creates an empty list by default.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the byte array data.
        /// </summary>
        public byte[] Data
        {
            // Holds the whole image in memory as one array; nothing here limits its size or checks
            // it is non-empty.
            get;
            set;
        }

        /// <summary>
        /// Get or Set The type of the uploading Image.
        /// </summary>
        public LocationImageTypeEnum Type
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the FileName of the Image.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Get or Set the StoredFileGuid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string BinaryStoreGuid
        {
            // Marked optional for serialization, so an absent value deserializes as null rather
            // than failing.
            get;
            set;
        }
    }
}
