/*
 * Returns the identifiers produced by an upload: a base building model ID, a specific building
 * model ID and per-drawing results.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class UploadResult
    {
        /// <summary>
        /// This and the model ID below are plain ints that read 0 when unset.
        /// </summary>
        private int buildingModelBaseID;

        public int BuildingModelBaseID
        {
            get { return buildingModelBaseID; }
            set { buildingModelBaseID = value; }
        }

        private int buildingModelID;

        public int BuildingModelID
        {
            get { return buildingModelID; }
            set { buildingModelID = value; }
        }

        /// <summary>
        /// This is null until assigned, which is distinct from an empty list when no drawings were
        /// uploaded.
        /// </summary>
        private List<UploadResultDrawingInfo> drawings;

        public List<UploadResultDrawingInfo> Drawings
        {
            get { return drawings; }
            set { drawings = value; }
        }
    }
}
