using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Result structure of a model file upload.
    /// </summary>
    [ComVisible(false)]
    public class UploadResult
    {
        /// <summary>
        /// BuildingModelBaseID property
        /// </summary>
        public Int32 BuildingModelBaseID
        {
            // Both ids read as 0 when the response omits them, since they are non-nullable ints.
            get;
            set;
        }

        /// <summary>
        /// BuildingModelID property
        /// </summary>
        public Int32 BuildingModelID
        {
            get;
            set;
        }

        /// <summary>
        /// List of drawings that are versioned or uploaded.
        /// </summary>
        public List<UploadResultDrawingInfo> Drawings
        {
            // Not initialised here, so callers must handle null as well as an empty list.
            get;
            set;
        }
    }
}
