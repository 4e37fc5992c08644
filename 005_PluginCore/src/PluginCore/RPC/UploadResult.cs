using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace PluginCore.RPC
{
   /// <summary>
   /// Drawings may be null if no list was set or received; check before enumerating.
   /// </summary>
   [ComVisible(false)]
   public class UploadResult
   {
      public int BuildingModelBaseID { get => buildingModelBaseID; set => buildingModelBaseID = value; }
      public int BuildingModelID { get => buildingModelID; set => buildingModelID = value; }
      public List<UploadResultDrawingInfo> Drawings { get => drawings; set => drawings = value; }

      int buildingModelBaseID;
      int buildingModelID;
      List<UploadResultDrawingInfo> drawings;
   }
}
