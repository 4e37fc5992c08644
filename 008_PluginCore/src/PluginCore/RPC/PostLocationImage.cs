/*
 * Carries an image to post into a location revision: the raw bytes in Data, an image type, a file
 * name, key-value metadata and an optional binary store identifier. Each value sits in a private
 * field behind a plain get/set property, with no checks.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is used to post images into location revisions
    /// </summary>
    [ComVisible(false)]
    public class PostLocationImage
    {
        List<KeyValueShared> _metaData;
        byte[] _data;
        LocationImageTypeEnum _type;
        string _fileName;
        string _binaryStoreGuid;

        public List<KeyValueShared> Metadata { get { return _metaData; } set { _metaData = value; } }
        /// <summary>
        /// Image data
        /// </summary>
        public byte[] Data { get { return _data; } set { _data = value; } }
        public LocationImageTypeEnum Type { get { return _type; } set { _type = value; } }
        public string FileName { get { return _fileName; } set { _fileName = value; } }
        /// <summary>
        /// IsRequired = false marks BinaryStoreGuid as optional when the data is deserialized.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get { return _binaryStoreGuid; } set { _binaryStoreGuid = value; } }
    };
}
