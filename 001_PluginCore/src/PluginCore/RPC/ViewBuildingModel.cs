/*
 * Describes one model tied to a building through BuildingID, with its main upload held as a nested
 * ViewFragment; only FileName and UploadedDate are marked not required.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuildingModel
    {
        public int ID
        {
            get;
            set;
        }

        public int BuildingID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string ExternalID
        {
            get;
            set;
        }

        public bool Surroundings
        {
            get;
            set;
        }

        [DataMember(IsRequired = false)]
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable here, unlike ViewFragment.UploadedDate, so an unset date stays null rather than
        /// reading as DateTime.MinValue.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned, so code reading the fragment's fields must check for null first.
        /// </summary>
        public ViewFragment MainUpload
        {
            get;
            set;
        }
    }
}
