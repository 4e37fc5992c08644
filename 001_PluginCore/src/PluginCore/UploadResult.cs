/*
 * Holds the outcome of an upload: a building model base ID, a building model ID and a list of
 * per-drawing info entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class UploadResult
        {
            private int buildingModelBaseID = 0;

            public int BuildingModelBaseID
            {
                get { return buildingModelBaseID; }
                set { buildingModelBaseID = value; }
            }

            private int buildingModelID = 0;

            public int BuildingModelID
            {
                get { return buildingModelID; }
                set { buildingModelID = value; }
            }

            /// <summary>
            /// Drawings is null until assigned and both IDs start at 0, so a reader should check
            /// for null before looping over the list.
            /// </summary>
            private List<UploadResultDrawingInfo> drawings;

            public List<UploadResultDrawingInfo> Drawings
            {
                get { return drawings; }
                set { drawings = value; }
            }
        }
    }
}
