/*
 * Carries one image as raw bytes, along with a list of KeyValueShared metadata, a
 * LocationImageTypeEnum value, a file name and an optional BinaryStoreGuid string. Every property
 * just reads or writes its backing field, with no validation or copying.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type hidden from COM clients even if the assembly itself is
    /// COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class PostLocationImage
    {
        private List<KeyValueShared> metadata;

        /// <summary>
        /// The array is held by reference. The getter and setter hand out the same array, so
        /// changes made through either one show up here.
        /// </summary>
        private byte[] data;

        private LocationImageTypeEnum type;

        private string fileName;

        private string binaryStoreGuid;

        public List<KeyValueShared> Metadata
        {
            get
            {
                return metadata;
            }
            set
            {
                metadata = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public LocationImageTypeEnum Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        [DataMember(IsRequired=false)]
        public string BinaryStoreGuid
        {
            get
            {
                return binaryStoreGuid;
            }
            set
            {
                binaryStoreGuid = value;
            }
        }
    }
}
