/*
 * Carries one location image across the RPC boundary as a plain property bag of raw bytes, an
 * image type, a file name, metadata pairs and a binary store identifier. Each accessor reads or
 * writes its field directly, so nulls and empty arrays pass through unchanged.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PostLocationImage
    {
        private List<KeyValueShared> metadata;

        public List<KeyValueShared> Metadata
        {
            get { return metadata; }
            set { metadata = value; }
        }

        private byte[] data;

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        private LocationImageTypeEnum type;

        public LocationImageTypeEnum Type
        {
            get { return type; }
            set { type = value; }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private string binaryStoreGuid;

        /// <summary>
        /// This is the only member marked DataMember with IsRequired = false, so a serializer that
        /// honours the attribute treats it as optional.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid
        {
            get { return binaryStoreGuid; }
            set { binaryStoreGuid = value; }
        }
    }
}
