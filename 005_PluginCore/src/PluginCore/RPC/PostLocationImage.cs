using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace PluginCore.RPC
{
   /// <summary>
   /// ComVisible(false) keeps these records out of COM type export, so they are used only from
   /// managed code.
   /// </summary>
   [ComVisible(false)]
   public class PostLocationImage
   {
      public List<KeyValueShared> Metadata { get => metadata; set => metadata = value; }
      public byte[] Data { get => data; set => data = value; }
      public LocationImageTypeEnum Type { get => type; set => type = value; }
      public string FileName { get => fileName; set => fileName = value; }
      /// <summary>
      /// Optional, so incoming data without it leaves the value null rather than failing
      /// deserialization.
      /// </summary>
      [DataMember(IsRequired = false)]
      public string BinaryStoreGuid { get => binaryStoreGuid; set => binaryStoreGuid = value; }

      List<KeyValueShared> metadata;
      byte[] data;
      LocationImageTypeEnum type;
      string fileName;
      string binaryStoreGuid;
   }
}
