/*
 * Returns two int IDs and a list of UploadResultDrawingInfo entries. The list is exposed by
 * reference, so callers reading Drawings share the same instance and can change it.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class UploadResult
    {
        private int buildingModelBaseID;

        private int buildingModelID;

        /// <summary>
        /// Null until assigned, which differs from an empty list, so readers cannot assume a list
        /// is present.
        /// </summary>
        private List<UploadResultDrawingInfo> drawings;

        public int BuildingModelBaseID
        {
            get
            {
                return buildingModelBaseID;
            }
            set
            {
                buildingModelBaseID = value;
            }
        }

        public int BuildingModelID
        {
            get
            {
                return buildingModelID;
            }
            set
            {
                buildingModelID = value;
            }
        }

        public List<UploadResultDrawingInfo> Drawings
        {
            get
            {
                return drawings;
            }
            set
            {
                drawings = value;
            }
        }
    }
}
