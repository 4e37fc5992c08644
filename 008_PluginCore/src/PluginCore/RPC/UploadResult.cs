/*
 * Holds the result of an upload call: a base ID, a model ID, and a list of per-drawing details.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is returned from the upload call
    /// </summary>
    [ComVisible(false)]
    public class UploadResult
    {
        private int _buildingModelBaseId;
        private int _buildingModelId;
        private List<UploadResultDrawingInfo> _drawings;

        public int BuildingModelBaseID { get { return _buildingModelBaseId; } set { _buildingModelBaseId = value; } }
        public int BuildingModelID { get { return _buildingModelId; } set { _buildingModelId = value; } }
        /// <summary>
        /// Drawings stays null until it is assigned, because this class never creates an empty
        /// list.
        /// </summary>
        public List<UploadResultDrawingInfo> Drawings { get { return _drawings; } set { _drawings = value; } }
    }
}
