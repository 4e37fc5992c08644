/*
 * Returns the outcome of an upload: the base and building model IDs and a list of per-drawing
 * info. The list stays null until assigned, and the setter shares the caller's list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class UploadResult
    {
        private int _buildingModelBaseId;
        private int _buildingModelId;
        private List<UploadResultDrawingInfo> _drawings;

        public int BuildingModelBaseID { get { return _buildingModelBaseId; } set { _buildingModelBaseId = value; } }
        public int BuildingModelID { get { return _buildingModelId; } set { _buildingModelId = value; } }
        public List<UploadResultDrawingInfo> Drawings { get { return _drawings; } set { _drawings = value; } }
    }
}
