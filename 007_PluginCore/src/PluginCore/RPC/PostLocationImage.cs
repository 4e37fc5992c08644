/*
 * Carries an image upload as a plain bag of values: metadata pairs, raw bytes, an image type, a
 * file name and a binary-store identifier. Every property reads and writes its own private field
 * with no checks, and the class is hidden from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PostLocationImage
    {
        //--> Request properties
        private List<KeyValueShared> _metadata;
        private byte[] _data;
        private LocationImageTypeEnum _type;
        private string _fileName;
        //<-- Request properties


        //--> Request properties
        public List<KeyValueShared> Metadata { get { return _metadata; } set { _metadata = value; } }
        /// <summary>
        /// The setter keeps the caller's array reference, so later edits to that array show through
        /// Data.
        /// </summary>
        public byte[] Data { get { return _data; } set { _data = value; } }
        public LocationImageTypeEnum Type { get { return _type; } set { _type = value; } }
        public string FileName { get { return _fileName; } set { _fileName = value; } }

        private string _fileBlobGuid;
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get { return _fileBlobGuid; } set { _fileBlobGuid = value; } }
        //<-- Request properties


    }
}
